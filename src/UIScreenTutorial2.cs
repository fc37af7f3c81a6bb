/*
 * Tutorial step finished by two actions in either order: a click on the next button and a drag
 * request. Finish runs once both flags are set. The click also asks the fake loader for the next
 * room, and its loaded event relabels the room name.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class UIScreenTutorial2 : UIScreenTutorial {

    [SerializeField]
    private GameObject draggingFeedback;

    [SerializeField]
    private GameObject buttonFeedback;

    [SerializeField]
    private TMP_Text sceneNameField;

    [SerializeField]
    private UILoadingSceneFake loadFake;

    const string alpha = "ABCDEFGHIJKLM";

    bool isDragComplete;
    bool isClickComplete;

    public void OnClickNextButton()
    {
        buttonFeedback.SetActive(false);

        loadFake.LoadNextRoom();

        isClickComplete = true;
        CheckIsComplete();
    }

    public void OnDragRequest()
    {
        draggingFeedback.SetActive(false);

        isDragComplete = true;
        CheckIsComplete();
    }

    void Start()
    {
        loadFake.onLoaded.AddListener(OnLoad);
    }

    void OnDestroy()
    {
        loadFake.onLoaded.RemoveListener(OnLoad);
    }

    void OnLoad()
    {
        // Picks a letter by room index: index 0 gives A and 2 gives C. The index must stay below
        // 13, the length of alpha.
        sceneNameField.text = "Sala do\n Tutorial " + alpha[loadFake.currentScene];
    }

    void CheckIsComplete()
    {
        if(isClickComplete && isDragComplete)
        {
            Finish();
        }
    }

}
