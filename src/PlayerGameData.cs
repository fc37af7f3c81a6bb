/*
 * Holds the player's run state in one asset: money, points, current scene, visited scenes, phase
 * and the planning flag, all kept in a Stats struct. Most setters raise a matching event so scene
 * objects can react, such as pickups gated by phase. SetStats and SetVisited replace values
 * without any event.
 */
using UnityEngine;
using UnityEngine.Events;
using SceneManagement = UnityEngine.SceneManagement;

[CreateAssetMenu(fileName = "PlayerGameData", menuName = "LT/Data/PlayerGameData", order = 0)]
public class PlayerGameData : ScriptableObject {
    public class PlayerGameDataIntEvent : UnityEvent<int> { }
    public class PlayerGameDataStringEvent : UnityEvent<string> { }
    public struct Stats {
        public int money;
        public int points;
        public string sceneName;
        public int visited;
        public int phase;
        public bool allowPlanning;
    }

    /// <summary>
    /// Sets the starting values used before any stats are applied: 2,000,000 money, planning
    /// allowed and everything else zero.
    /// </summary>
    Stats stats = new Stats { money = 2000000, allowPlanning = true };
    /// <summary>
    /// Holds the result of the latest SetVisitedByScene call and starts true.
    /// </summary>
    bool isNewScene = true;
    [SerializeField]
    public PlayerGameDataIntEvent onPointChange = new PlayerGameDataIntEvent();
    [SerializeField]
    public UnityEvent onNewRoom = new UnityEvent();
    [SerializeField]
    public PlayerGameDataStringEvent onSceneChange = new PlayerGameDataStringEvent();
    [SerializeField]
    public PlayerGameDataIntEvent onMoneyChange = new PlayerGameDataIntEvent();
    [SerializeField]
    public UnityEvent onPhaseChange = new UnityEvent();

    public void SetStats(Stats stats) {
        this.stats = stats;
    }

    public bool IsNewScene() {
        return isNewScene;
    }

    public int GetPoints() {
        return stats.points;
    }

    public void SetPoints(int value) {
        stats.points = value;
        onPointChange.Invoke(stats.points);
    }

    public void AddPoints(int incrementValue) {
        SetPoints(stats.points + incrementValue);
    }

    public bool AllowPlanningToggle() {
        bool value = AllowPlanning();
        // Flips the flag and returns the new value.
        return AllowPlanning(!value);
    }

    public bool AllowPlanning() {
        return stats.allowPlanning;
    }

    public bool AllowPlanning(bool value) {
        stats.allowPlanning = value;
        return stats.allowPlanning;
    }

    public string GetSceneName() {
        return stats.sceneName;
    }

    public void SetScene(string sceneName) {
        stats.sceneName = sceneName;
        onSceneChange.Invoke(sceneName);
    }

    public int GetVisited() {
        return stats.visited;
    }

    public void SetVisited(int value) {
        stats.visited = value;
    }

    public void SetVisitedByScene(string sceneName) {
        // Resolves the scene by its path under Assets/Scenes; Unity returns -1 when the path is
        // not in the build settings.
        int buildIndex = SceneManagement.SceneUtility.GetBuildIndexByScenePath("Assets/Scenes/" + sceneName + ".unity");
        SetVisitedByScene(buildIndex);
    }

    public void SetVisitedByScene(int sceneBuildIndex) {
        // isNewScene is updated on every call, and onNewRoom fires only the first time a scene is
        // visited.
        isNewScene = !IsVisitedBySceneIndex(sceneBuildIndex);
        if(isNewScene) {
            // Uses one bit per build index, so only indexes 0 to 31 fit in the int; index 3 gives
            // flag 8, and visiting scenes 0 and 3 leaves visited at 9.
            int flag = 1 << sceneBuildIndex;
            stats.visited |= flag;

            onNewRoom.Invoke();
        }
    }

    public bool IsVisitedBySceneIndex(int buildIndex) {
        int flag = 1 << buildIndex;
        return (stats.visited & flag) != 0;
    }

    public int GetMoney() {
        return stats.money;
    }

    public void SetMoney(int value) {
        stats.money = value;
        onMoneyChange.Invoke(stats.money);
    }

    public void AddMoney(int value) {
        SetMoney(stats.money + value);
    }

    public void SetPhase(int phase) {
        stats.phase = phase;
        onPhaseChange.Invoke();
    }

    public int GetPhase() {
        return stats.phase;
    }
}
