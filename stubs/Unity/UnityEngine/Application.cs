// Stand-in for UnityEngine.Application: the player's facts.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying => true;
        public static bool isEditor => false;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        /// <summary>
        /// Fixed under the app folder. Unity's is per-user.
        /// </summary>
        public static string persistentDataPath => Path.Combine(AppContext.BaseDirectory, "PersistentData");
    }
}
