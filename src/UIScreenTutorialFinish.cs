/*
 * End-of-tutorial screen. Awake shows an exit button when the stored return scene is the main menu
 * and a skip button otherwise. GoBack returns to the stored scene or to the main menu,
 * NextTutorial moves to the following tutorial scene, and Complete fades in the continue group.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIScreenTutorialFinish : UIScreen
{
    [SerializeField] private string goBackSceneName = "MainMenu";
    [SerializeField] private string[] tutorialScenes = new string[] { "Tutorial_1", "Tutorial_2", "Tutorial_3", "Tutorial_4", "Tutorial_5", "Tutorial_6", "Tutorial_7" };
    [SerializeField] private CanvasGroup continueGroup;
    [SerializeField] private Button exitButton;
    [SerializeField] private Button skipButton;

    public void Complete()
    {
        continueGroup.gameObject.SetActive(true);
        continueGroup.DOFade(1, 1f);
    }

    public void ShowSteps()
    {
        InvokeScreen<UIScreenTutorialSteps>();
    }

    public void GoBack()
    {
        // The return scene is stored under "scene-goback" before the tutorial opens.
        string goBackScene = PlayerPrefs.GetString("scene-goback");
        // PlayerPrefs.GetString gives an empty string for a missing key, so having no stored scene
        // falls back to goBackSceneName.
        if (string.IsNullOrEmpty(goBackScene))
        {
            GoToMainMenu();
            return;
        }

        SceneLoader.Load(goBackScene);
    }

    public void GoToMainMenu()
    {
        SceneLoader.Load(goBackSceneName);
    }

    public void NextTutorial()
    {
        string currentScene = SceneManager.GetActiveScene().name;
        int currentIndex = System.Array.IndexOf(tutorialScenes, currentScene);
        if (currentIndex == -1)
        {
            return;
        }

        // The list wraps: from "Tutorial_7" at index 6, (6 + 1) % 7 gives 0, which is
        // "Tutorial_1". A scene not in the list does nothing.
        currentIndex = (currentIndex + 1) % tutorialScenes.Length;
        SceneLoader.Load(tutorialScenes[currentIndex]);
    }

    protected override void Awake()
    {
        base.Awake();

        string goBackScene = PlayerPrefs.GetString("scene-goback");
        bool activeExit = !string.IsNullOrEmpty(goBackScene) && goBackScene == goBackSceneName;

        exitButton.gameObject.SetActive(activeExit);
        skipButton.gameObject.SetActive(!activeExit);
    }
}
