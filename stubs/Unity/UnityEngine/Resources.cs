// Stand-in for UnityEngine.Resources: returns what a host registered with StandIn.RegisterResource.
namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => StandIn.resources.TryGetValue(path, out var asset) ? asset : null;
        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }
}
