// Test base: plays Unity's part for one test. Clears the stand-in and the game's static state, creates the objects a
// scene would hold (their Unity-typed fields wired as a scene would wire them), and runs frames.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

    protected GameTest()
    {
        StandIn.Reset();
        // The game's static classes and fields start over, as in a fresh player.
        foreach (var type in typeof(SaveManager).Assembly.GetTypes())
            if (type.TypeInitializer != null && !type.ContainsGenericParameters)
                type.TypeInitializer.Invoke(null, null);
    }

    public virtual void Dispose() => StandIn.Reset();

    /// <summary>A scene object with the component T; null Unity-typed fields get child objects, as a scene wires them.
    /// setup runs before Awake.</summary>
    protected static T Make<T>(Action<T> setup = null, Transform parent = null, bool active = true) where T : Component
    {
        var go = new GameObject(typeof(T).Name, typeof(RectTransform));
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        var c = go.AddComponent<T>();
        Wire(c);
        setup?.Invoke(c);
        if (active) go.SetActive(true);
        return c;
    }

    /// <summary>Gives each null field of a Unity or UI type a child object holding that component.</summary>
    protected static void Wire(Component c)
    {
        for (var t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (f.GetValue(c) != null && !(f.GetValue(c) is UnityEngine.Object o && !o)) continue;
                if (!f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                var ft = f.FieldType;
                if (ft.Assembly != typeof(GameObject).Assembly || ft.IsAbstract || !typeof(UnityEngine.Object).IsAssignableFrom(ft)) continue;
                if (typeof(ScriptableObject).IsAssignableFrom(ft) || ft == typeof(Sprite) || ft == typeof(Material) || typeof(Texture).IsAssignableFrom(ft)) continue;
                var child = new GameObject(f.Name, typeof(RectTransform));
                child.transform.SetParent(c.transform, false);
                object value = ft == typeof(GameObject) ? child
                    : ft == typeof(Transform) || ft == typeof(RectTransform) ? child.transform
                    : (object)child.AddComponent(ft);
                f.SetValue(c, value);
            }
    }

    protected static object Get(object target, string field)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, All);
            if (f != null) return f.GetValue(target);
            var p = t.GetProperty(field, All);
            if (p != null) return p.GetValue(target);
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }
    protected static T Get<T>(object target, string field) => (T)Get(target, field);

    protected static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, All);
            if (f != null) { f.SetValue(target, value); return; }
        }
        throw new MissingFieldException(target.GetType().Name, field);
    }

    protected static object Call(object target, string method, params object[] args) =>
        target.GetType().GetMethods(All).First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);

    protected static void Frames(int n = 1) => StandIn.RunFrames(n);
    protected static void Seconds(float s) => StandIn.RunSeconds(s);
}
