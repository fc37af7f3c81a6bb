/*
 * LoadScene() records the active scene under "scene-goback" before opening "Tutorial_1"; the named
 * overload records nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class UIScreenTutorialMessage : UIScreen
{
    public void LoadScene()
    {
        PlayerPrefs.SetString("scene-goback", SceneManager.GetActiveScene().name);
        SceneLoader.Load("Tutorial_1");
    }

    public void LoadScene(string name)
    {
        SceneLoader.Load(name);
    }
}
