/*
 * Standalone tutorial step: Finish notifies UIScreenTutorialFinish if registered, then deactivates
 * the listed objects and activates nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScreenTutorial3 : MonoBehaviour
{
    [SerializeField]
    private GameObject[] hideObjectsInFinish;

    public void Finish()
    {
        UIScreenTutorialFinish screen = UIScreen.GetScreen<UIScreenTutorialFinish>();
        if (screen)
        {
            screen.Complete();
        }

        foreach (GameObject go in hideObjectsInFinish)
        {
            go.SetActive(false);
        }
    }
}
