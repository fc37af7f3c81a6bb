/*
 * Final tutorial step. It sets fixed progress values on the HUD screen, shows the HUD's tutorial
 * panel and makes that panel's close button load goBackSceneName.
 */
using UnityEngine;

public class UIScreenTutorial7 : UIScreenTutorial {

    [SerializeField]
    string goBackSceneName = "MainMenu";

    public void GoToMainMenu()
    {
        SceneLoader.Load(goBackSceneName);
    }

    // Start is called before the first frame update
    void Start()
    {
        // Expects a registered UIScreenHUD to exist by the time Start runs.
        UIScreenHUD hud = UIScreen.GetScreen<UIScreenHUD>();

        hud.GetProgress().SetValue(new float[] { 1, 0.2f, 0, 0 }, true);
        hud.ShowTutorial();
        hud.GetTutorialCloseButton().onClick.AddListener(GoToMainMenu);
    }
}
