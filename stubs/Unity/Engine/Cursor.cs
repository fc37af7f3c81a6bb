// Stand-in for UnityEngine.Cursor and CursorMode: SetCursor only records the last texture, hotspot and mode for a host.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1,
    }

    public static class Cursor
    {
        static Cursor()
        {
            StandIn.onReset += () => { texture = null; hotspot = Vector2.zero; mode = CursorMode.Auto; };
        }

        /// <summary>Stand-in only: what the last SetCursor call set (null texture is the system cursor).</summary>
        public static Texture2D texture { get; private set; }
        public static Vector2 hotspot { get; private set; }
        public static CursorMode mode { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
            mode = cursorMode;
        }
    }
}
