// Stand-in for UnityEngine.Screen: the screen size, 1920x1080 until a host calls Screen.SetResolution (Unity's call).
namespace UnityEngine
{
    public static class Screen
    {
        const int DefaultWidth = 1920, DefaultHeight = 1080;
        static int w = DefaultWidth, h = DefaultHeight;

        static Screen()
        {
            StandIn.onReset += () => { w = DefaultWidth; h = DefaultHeight; };
        }

        public static int width => w;
        public static int height => h;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            w = width;
            h = height;
        }
    }
}
