// Test base: plays Unity's part for one test. Clears the stand-in and the game's static state, creates the objects a
// scene would hold (their Unity-typed fields wired as a scene would wire them), and runs frames.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

    protected GameTest()
    {
        StandIn.Reset();
        ResetGameStatics();
        // No test reaches the hosts the game names: unless a test points them at the server stand-in, its requests
        // go to a closed port on this machine.
        Environment.SetEnvironmentVariable("UNITY_WEB_BASE", "http://127.0.0.1:9");
    }

    /// <summary>The game's static classes and fields start over, as in a fresh player: statics are cleared and each static
    /// initializer's code runs again (Invoke would not rerun one that already ran). A static readonly object is reset in
    /// place instead, since compiled code may hold it.</summary>
    protected static void ResetGameStatics()
    {
        var rerun = new DynamicMethod("rerun", null, new[] { typeof(IntPtr) }, typeof(GameTest).Module, true);
        var il = rerun.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.EmitCalli(OpCodes.Calli, CallingConventions.Standard, null, null, null);
        il.Emit(OpCodes.Ret);
        foreach (var type in typeof(SaveManager).Assembly.GetTypes())
        {
            if (type.ContainsGenericParameters) continue;
            var fields = type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            var kept = fields.Where(f => f.IsInitOnly).ToList();
            foreach (var f in kept)
            {
                var value = f.GetValue(null);
                if (value is IList list) list.Clear();
                else if (value != null)
                {
                    var fresh = Activator.CreateInstance(value.GetType(), true);
                    foreach (var i in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        i.SetValue(value, i.GetValue(fresh));
                }
            }
            if (kept.Count > 0) continue;
            foreach (var f in fields)
                if (!f.IsLiteral) f.SetValue(null, null);
            if (type.TypeInitializer != null)
                rerun.Invoke(null, new object[] { type.TypeInitializer.MethodHandle.GetFunctionPointer() });
        }
    }

    public virtual void Dispose() => StandIn.Reset();

    /// <summary>A scene object with the component T; null Unity-typed fields get child objects, as a scene wires them.
    /// setup runs before Awake.</summary>
    protected static T Make<T>(Action<T> setup = null, Transform parent = null, bool active = true) where T : Component =>
        StandIn.Create(setup, parent, active);

    /// <summary>Gives each null field of a Unity or UI type a child object holding that component.</summary>
    protected static void Wire(Component c) => StandIn.Wire(c);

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
