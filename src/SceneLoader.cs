using UnityEngine;
using UnityEngine.SceneManagement;

public static class SceneLoader
{
    public static void Load(string sceneName)
    {
        // As the game's other loaders: time runs again and progress is saved before leaving.
        Time.timeScale = 1f;
        SaveManager.Save();
        SceneManager.LoadScene(sceneName);
    }
}
