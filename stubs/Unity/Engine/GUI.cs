// Stand-in for Unity's IMGUI (GUI, GUILayout, GUIStyle, GUISkin, GUILayoutOption) plus GUIHost, through which a host reads and answers it.
//
// Nothing is drawn or laid out. A "pass" is one frame's OnGUI calls: StandIn raises onGUIPass before
// them, and GUIHost.BeginPass (subscribed to it) clears what the last pass showed.
// Host calls (GUIHost, stand-in only):
//   GUIHost.Press("Criar")       the next GUILayout.Button("Criar") drawn returns true once (the press waits until one is drawn).
//   GUIHost.Type("NOME", "Ana")  the next GUILayout.TextField drawn right after a GUILayout.Label("NOME") (the last label
//                                drawn before it in the pass) returns "Ana" once; after that the game passes its own value back.
//   GUIHost.Flip("Mapa")         the next GUILayout.Toggle(value, "Mapa") drawn returns !value once.
//   GUIHost.labels / buttons     the texts of the labels and buttons drawn in the last pass, in order.
//   GUIHost.toggles / fields     toggle text -> value returned, and label -> text-field value returned, in the last pass.
//   GUIHost.ClearInput()         drops presses, typing and flips that no control has taken yet.
// StandIn.Reset clears all of it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIStyle
    {
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle box { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public static class GUI
    {
        static GUISkin current;

        public static GUISkin skin
        {
            get => current != null ? current : (current = ScriptableObject.CreateInstance<GUISkin>());
            set => current = value;
        }
    }

    public static class GUILayout
    {
        public static GUILayoutOption Width(float width) => new GUILayoutOption();

        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void BeginVertical(GUIStyle style, params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        /// <summary>Returns the scroll position unchanged (nothing scrolls).</summary>
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;
        public static void EndScrollView() { }
        public static void FlexibleSpace() { }

        public static void Label(string text, params GUILayoutOption[] options) => GUIHost.Label(text);
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) => GUIHost.Label(text);
        public static bool Button(string text, params GUILayoutOption[] options) => GUIHost.Button(text);
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) => GUIHost.Toggle(value, text);
        public static string TextField(string text, params GUILayoutOption[] options) => GUIHost.TextField(text);
    }

    /// <summary>Stand-in only: the host's side of IMGUI (see the top of this file).</summary>
    public static class GUIHost
    {
        static readonly List<string> presses = new List<string>();
        static readonly List<string> flips = new List<string>();
        static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        static string lastLabel;

        public static readonly List<string> labels = new List<string>();
        public static readonly List<string> buttons = new List<string>();
        public static readonly Dictionary<string, bool> toggles = new Dictionary<string, bool>();
        public static readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        static GUIHost()
        {
            StandIn.onGUIPass += BeginPass;
            StandIn.onReset += () => { ClearInput(); BeginPass(); };
        }

        /// <summary>Starts a pass: forgets what the last one showed. StandIn calls it (through onGUIPass) before each frame's OnGUI calls.</summary>
        public static void BeginPass()
        {
            labels.Clear(); buttons.Clear(); toggles.Clear(); fields.Clear();
            lastLabel = null;
        }

        public static void Press(string buttonText) => presses.Add(buttonText);
        public static void Type(string label, string text) => typed[label] = text;
        public static void Flip(string toggleText) => flips.Add(toggleText);

        public static void ClearInput()
        {
            presses.Clear(); flips.Clear(); typed.Clear();
        }

        internal static void Label(string text)
        {
            labels.Add(text ?? "");
            lastLabel = text ?? "";
        }

        internal static bool Button(string text)
        {
            buttons.Add(text);
            return presses.Remove(text);
        }

        internal static bool Toggle(bool value, string text)
        {
            if (flips.Remove(text)) value = !value;
            toggles[text ?? ""] = value;
            return value;
        }

        internal static string TextField(string text)
        {
            string key = lastLabel ?? "";
            if (typed.TryGetValue(key, out var newText))
            {
                typed.Remove(key);
                text = newText;
            }
            fields[key] = text;
            return text;
        }
    }
}
