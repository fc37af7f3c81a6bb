// Stand-in for UnityEngine.ScriptableObject: a data asset; CreateInstance calls Awake and OnEnable.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Creates an instance by reflection, fills defaults, then sends Awake and OnEnable.
    /// </summary>
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type);
            so.name = "";
            FillDefaults(so);
            StandIn.Send(so, "Awake");
            StandIn.Send(so, "OnEnable");
            return so;
        }
    }
}
