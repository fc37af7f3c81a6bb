/*
 * Screen that loads a scene chosen by name through SceneLoader.
 */
using UnityEngine;

public class UIScreenTutorialSteps : UIScreen
{
    public void LoadScene(string name)
    {
        SceneLoader.Load(name);
    }
}
