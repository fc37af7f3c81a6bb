/*
 * Main menu actions: start a new game, open the help, settings or ranking screens, or continue
 * with the first incomplete player. OnEnable reloads players and enables Continue only when such a
 * player exists, which ContinueGame needs because it reads that player's id.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UIScreenMainMenu : MonoBehaviour
{
    [SerializeField]
    private string newGameSceneName;
    [SerializeField]
    private string continueGameSceneName;

    [SerializeField]
    private Selectable continueButton;

    public void NewGame()
    {
        SceneManager.LoadScene(newGameSceneName);
    }

    public void ShowHelp()
    {
        UIScreen.InvokeScreen<UIScreenTutorialMessage>();
    }

    public void ShowSettings()
    {
        UIScreen.InvokeScreen<UIScreenSettings>();
    }

    public void ShowRanking()
    {
        UIScreen.InvokeScreen<UIScreenRanking>();
    }

    public void ContinueGame()
    {
        PlayerManager.LoadPlayers();
        int playerId = PlayerManager.GetFirstPlayerIncomplete().id;
        PlayerManager.SelectPlayer(playerId);

        // The player's id is used as the save slot and is set before the scene loads.
        SaveManager.SetSlot(playerId);

        SceneManager.LoadScene(continueGameSceneName);
    }

    private void OnEnable()
    {
        PlayerManager.LoadPlayers();

        if (PlayerManager.GetFirstPlayerIncomplete() != null)
        {
            continueButton.interactable = true;
        }
        else
        {
            continueButton.interactable = false;
        }
    }
}
