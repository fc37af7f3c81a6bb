/*
 * Pause menu actions: Continue hides the menu, and four buttons open other screens. Two more open
 * a confirm dialog whose listener either leaves the match for MainMenu or opens the tutorial.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class UIScreenPause : UIScreen
{
    public void Continue() { Hide(); }
    public void ShowRanking() { InvokeScreen<UIScreenRanking>(); }
    public void ShowSettings() { InvokeScreen<UIScreenSettings>(); }
    public void ShowCredits() { InvokeScreen<UIScreenCredits>(); }
    public void ShowRegister() { InvokeScreen<UIScreenPlayerData>(); }

    public void ShowUIScreenExitConfirm()
    {
        UIDialogConfirm dialog = InvokeScreen<UIDialogConfirm>();
        dialog.SetValue("Deseja realmente desistir da Partida?", "");
        dialog.onConfirm.AddListener(() => SceneLoader.Load("MainMenu"));
    }

    public void ShowHelp()
    {
        UIDialogConfirm dialog = InvokeScreen<UIDialogConfirm>();
        if (dialog)
        {
            dialog.SetValue("Deseja realmente acessar o tutorial?", "");
            dialog.onConfirm.AddListener(
                () =>
                {
                    // The current scene is stored under scene-goback before the tutorial loads.
                    // UIScreenRegister writes the same key with its nextScene.
                    PlayerPrefs.SetString("scene-goback", SceneManager.GetActiveScene().name);
                    SceneLoader.Load("Tutorial_1");
                });
        }
    }
}
