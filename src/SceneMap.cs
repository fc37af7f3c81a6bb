using UnityEngine;

/// <summary>
/// Asset listing the game's rooms in navigation order.
/// </summary>
[CreateAssetMenu(fileName = "SceneMap", menuName = "LT/Data/SceneMap", order = 0)]
public class SceneMap : ScriptableObject {
    public SceneData[] scenes;

    public int IndexOfByScene(string sceneName) {
        for(int i = 0; i < scenes.Length; i++) {
            if(scenes[i].sceneName == sceneName) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Null when the scene is not in the map.
    /// </summary>
    public SceneData GetSceneDataByScene(string sceneName) {
        int index = IndexOfByScene(sceneName);
        return index == -1 ? null : scenes[index];
    }
}
