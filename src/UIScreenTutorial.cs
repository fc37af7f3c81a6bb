/*
 * Base tutorial step. On Finish it tells a registered UIScreenTutorialFinish screen, if there is
 * one, that the step is complete, then deactivates one configured set of objects and activates
 * another. Subclasses can override the hide and show steps.
 */
using UnityEngine;

public class UIScreenTutorial : MonoBehaviour {

    [SerializeField]
    private GameObject[] hideObjectsInFinish;

    [SerializeField]
    private GameObject[] showObjectsInFinish;

    public virtual void Finish()
    {
        UIScreenTutorialFinish screen = UIScreen.GetScreen<UIScreenTutorialFinish>();
        if(screen)
        {
            screen.Complete();
        }

        HideObjects();
        ShowObjects();
    }

    protected virtual void HideObjects()
    {
        foreach (GameObject go in hideObjectsInFinish)
        {
            go.SetActive(false);
        }
    }

    protected virtual void ShowObjects()
    {
        foreach (GameObject go in showObjectsInFinish)
        {
            go.SetActive(true);
        }
    }

}
