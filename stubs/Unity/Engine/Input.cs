// Stand-in for UnityEngine.Input and KeyCode: the keys, mouse and axes a host sets, read by the game as Unity's input.
//
// Host calls (stand-in only): Input.SetKey(key, down), Input.SetMouseButton(button, down),
// Input.SetMousePosition(position), Input.SetAxis(name, value).
// Timing: GetKey / GetMouseButton are true from SetKey(k, true) (at once) until SetKey(k, false).
// A press or release a host makes between frames shows in the next frame (StandIn.Frame): GetKeyDown / GetKeyUp (and the
// mouse ones) are true for exactly that one next frame - Update, coroutines, LateUpdate, OnGUI alike -
// and false from the frame after: each change is stamped with Time.frameCount + 1, and "Down" means
// the stamp equals the current Time.frameCount (which StandIn.Frame raises at the start of a frame).
// SetKey(k, true) then SetKey(k, false) before the next frame is a tap: that frame sees Down and Up.
// Axes keep their value until set again (0 if never set). StandIn.Reset clears everything.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly HashSet<KeyCode> heldKeys = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> keyDownFrame = new Dictionary<KeyCode, int>();
        static readonly Dictionary<KeyCode, int> keyUpFrame = new Dictionary<KeyCode, int>();
        static readonly HashSet<int> heldButtons = new HashSet<int>();
        static readonly Dictionary<int, int> buttonDownFrame = new Dictionary<int, int>();
        static readonly Dictionary<int, int> buttonUpFrame = new Dictionary<int, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Vector3 mouse;

        static Input()
        {
            StandIn.onReset += () =>
            {
                heldKeys.Clear(); keyDownFrame.Clear(); keyUpFrame.Clear();
                heldButtons.Clear(); buttonDownFrame.Clear(); buttonUpFrame.Clear();
                axes.Clear(); mouse = Vector3.zero;
            };
        }

        static int NextFrame => Time.frameCount + 1;
        static bool IsNow(Dictionary<KeyCode, int> stamps, KeyCode key) => stamps.TryGetValue(key, out var f) && f == Time.frameCount;
        static bool IsNow(Dictionary<int, int> stamps, int button) => stamps.TryGetValue(button, out var f) && f == Time.frameCount;

        public static bool GetKey(KeyCode key) => heldKeys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => IsNow(keyDownFrame, key);
        public static bool GetKeyUp(KeyCode key) => IsNow(keyUpFrame, key);

        /// <summary>0 left, 1 right, 2 middle.</summary>
        public static bool GetMouseButton(int button) => heldButtons.Contains(button);
        public static bool GetMouseButtonDown(int button) => IsNow(buttonDownFrame, button);
        public static bool GetMouseButtonUp(int button) => IsNow(buttonUpFrame, button);

        /// <summary>Screen pixels, (0, 0) at the bottom left.</summary>
        public static Vector3 mousePosition => mouse;

        /// <summary>E.g. "Mouse ScrollWheel"; 0 for an axis never set.</summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;

        /// <summary>Stand-in only: presses (true) or releases (false) a key. Repeating the current state does nothing.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down && heldKeys.Add(key)) keyDownFrame[key] = NextFrame;
            else if (!down && heldKeys.Remove(key)) keyUpFrame[key] = NextFrame;
        }

        /// <summary>Stand-in only: presses (true) or releases (false) a mouse button. Repeating the current state does nothing.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (down && heldButtons.Add(button)) buttonDownFrame[button] = NextFrame;
            else if (!down && heldButtons.Remove(button)) buttonUpFrame[button] = NextFrame;
        }

        /// <summary>Stand-in only.</summary>
        public static void SetMousePosition(Vector3 position) => mouse = position;

        /// <summary>Stand-in only: the value GetAxis returns until set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
    }

    /// <summary>Only the keys the game reads, with Unity's values.</summary>
    public enum KeyCode
    {
        None = 0,
        Tab = 9,
        Return = 13,
        KeypadEnter = 271,
        UpArrow = 273,
        DownArrow = 274,
    }
}
