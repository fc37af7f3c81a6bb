// Stand-in for UnityEngine.SceneManagement: scenes are not written; loading one destroys the active scene's objects
// (but those kept by DontDestroyOnLoad) at the end of the frame and runs the builder a host registered for its name.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        readonly string sceneName;
        readonly int index;
        internal Scene(string name, int buildIndex) { sceneName = name; index = buildIndex; }
        public string name => sceneName;
        public int buildIndex => index;
        /// <summary>
        /// Every path is built from the name under one fixed folder rather than read from a scene
        /// asset as in Unity.
        /// </summary>
        public string path => sceneName == null ? null : SceneUtility.PathOf(sceneName);
        public bool isLoaded => sceneName != null;
        public bool IsValid() => sceneName != null;
        public GameObject[] GetRootGameObjects() { var n = sceneName; return StandIn.Objects().Where(g => g.transform.parent == null && g.scene.name == n).ToArray(); }
        public static bool operator ==(Scene a, Scene b) => a.sceneName == b.sceneName;
        public static bool operator !=(Scene a, Scene b) => a.sceneName != b.sceneName;
        public override bool Equals(object o) => o is Scene s && s == this;
        public override int GetHashCode() => sceneName?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        static Scene active = new Scene("", -1);
        public static event UnityAction<Scene, Scene> activeSceneChanged;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static int sceneCountInBuildSettings => StandIn.buildScenes.Count;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName, mode);
        public static void LoadScene(int buildIndex) => LoadScene(StandIn.buildScenes[buildIndex]);
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int buildIndex) => LoadSceneAsync(StandIn.buildScenes[buildIndex]);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            // With no build scenes set, any name is accepted and loads, where Unity would log an
            // error and return null.
            if (StandIn.buildScenes.Count > 0 && !StandIn.buildScenes.Contains(sceneName) && !StandIn.sceneBuilders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            // Progress reads 0.9 at once, as if the loading part were already done.
            var op = new AsyncOperation { progress = 0.9f };
            StandIn.pendingLoads.Add((sceneName, mode, op));
            return op;
        }

        internal static void ProcessLoads()
        {
            foreach (var load in StandIn.pendingLoads.ToList())
            {
                if (!load.op.allowSceneActivation) continue;
                StandIn.pendingLoads.Remove(load);
                var previous = active;
                var next = new Scene(load.name, StandIn.buildScenes.IndexOf(load.name));
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (var go in StandIn.Objects().Where(g => g.transform.parent == null && !g.dontDestroy))
                        if (!go.destroyed) StandIn.DestroyNow(go);
                    active = next;
                    Time.LevelLoaded();
                }
                if (StandIn.sceneBuilders.TryGetValue(load.name, out var build)) build();
                if (load.mode == LoadSceneMode.Single) activeSceneChanged?.Invoke(previous, next);
                sceneLoaded?.Invoke(next, load.mode);
                load.op.Finish();
            }
        }

        internal static void Reset()
        {
            active = new Scene("", -1);
            activeSceneChanged = null;
            sceneLoaded = null;
        }
    }

    public static class SceneUtility
    {
        internal static string PathOf(string name) => "Assets/Scenes/" + name + ".unity";
        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < StandIn.buildScenes.Count ? PathOf(StandIn.buildScenes[buildIndex]) : "";
        public static int GetBuildIndexByScenePath(string scenePath) =>
            StandIn.buildScenes.FindIndex(n => PathOf(n) == scenePath || n == scenePath);
    }
}
