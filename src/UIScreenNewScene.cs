/*
 * Fills an intro panel with the active scene's title and description and shows one alert icon for
 * each pickable whose ambient matches that title. Two frames after Start, once the save system has
 * loaded, it calls OnNewRoom if the scene is new and then listens for new rooms. Each OnNewRoom
 * call schedules Next half a second later.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using UnityEngine.SceneManagement;

public class UIScreenNewScene : UIScreen
{
    [SerializeField] PlayerGameData playerGameData;
    [SerializeField] SceneMap map;
    [SerializeField] AlertDB alertDB;
    [SerializeField] TextMeshProUGUI titleLabel;
    [SerializeField] TextMeshProUGUI descriptionLabel;
    [Header("Alerts")]
    [SerializeField] Image[] alertIcons;
    [SerializeField] Sprite alertNormalSprite;
    [SerializeField] Sprite alertCheckedSprite;

    protected override void Prepare()
    {
        base.Prepare();

        // The lookup key is the active scene's name.
        SceneData data = map.GetSceneDataByScene(SceneManager.GetActiveScene().name);
        titleLabel.text = data.title.Replace("\n", "");
        descriptionLabel.text = data.description;

        // Ambient names are compared with the title after newlines are removed and both are
        // lowercased, so letter case in either value does not matter.
        string alertLocal = data.title.Replace("\n", "").ToLower();
        for(int j = 0; j < alertIcons.Length; j++)
            alertIcons[j].gameObject.SetActive(false);

        // j advances over every matching alert, while k counts only picked ones. Checked sprites
        // therefore fill icons from the first one onward: three matches with one picked leaves the
        // first icon checked.
        for (int i = 0, j = 0, k = 0; i < alertDB.pickables.Length; i++)
        {
            if (alertDB.pickables[i].ambient.ToLower() == alertLocal)
            {
                alertIcons[j].sprite = alertNormalSprite;
                alertIcons[j++].gameObject.SetActive(true);

                if (alertDB.pickables[i].picked)
                    alertIcons[k++].sprite = alertCheckedSprite;
            }
        }
    }

    private IEnumerator Start()
    {
        yield return null;
        yield return null;

        // Removing before adding keeps at most one OnLoad subscription. The IsLoaded check still
        // handles a load that finished earlier.
        SaveManager.onLoad -= OnLoad;
        SaveManager.onLoad += OnLoad;

        if (SaveManager.IsLoaded())
            OnLoad();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        SaveManager.onLoad -= OnLoad;
        playerGameData.onNewRoom.RemoveListener(OnNewRoom);
    }

    private void OnLoad()
    {
        if (playerGameData.IsNewScene())
            OnNewRoom();

        playerGameData.onNewRoom.AddListener(OnNewRoom);
    }

    private void OnNewRoom()
    {
        // The last argument makes the delay ignore timeScale, so it still elapses while the game
        // is paused.
        DOVirtual.DelayedCall(0.5f, Next, true);
    }
}
