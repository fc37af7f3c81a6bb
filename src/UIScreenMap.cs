/*
 * Builds a map screen with one clickable item per scene entry in the scene map, and shows the
 * title of the active scene. Prepare fills the label and then creates or hides items, configures
 * them and lays them out before handing over to the base screen. Items are pooled in a list kept
 * across preparations, cloned from a hidden template under the template's parent. A click loads
 * the chosen scene and hides the screen.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using System;
using TMPro;

public class UIScreenMap : UIScreen
{

    [SerializeField]
    private TextMeshProUGUI ambientLabel;
    [SerializeField]
    private SceneMap data;
    [SerializeField]
    private UIMapItem itemTemplate;
    [SerializeField]
    private PlayerGameData playerGameData;

    private List<UIMapItem> items = new List<UIMapItem>();

    protected override void Prepare()
    {
        // Looks up the entry for the active scene's name and strips newlines from its title so it
        // fits on one line.
        ambientLabel.text = "AMBIENTE ATUAL: <color=#FFF> " + data.GetSceneDataByScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name).title.Replace("\n", "");
        backgroundOpacity = 0.8f;
        CreateOrDisableItems();
        SetupItems();
        LayoutItems();
        base.Prepare();
    }

    #region Preparation
    private void CreateOrDisableItems()
    {
        int count = data.scenes.Length;
        itemTemplate.gameObject.SetActive(false);
        // Starts at the current pool size, so a repeat preparation only clones the missing items
        // and never adds a second listener to an existing one.
        for (int i = items.Count; i < count; i++)
        {
            // Each lambda needs its own copy of the index; capturing i directly would give every
            // listener the loop's final value.
            int temp = i;
            UIMapItem newItem = Instantiate(itemTemplate, itemTemplate.transform.parent);
            newItem.GetComponent<UIButtonComplex>().onClick.AddListener(() => OnItemClick(temp));
            items.Add(newItem);
        }
        for (int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(i < count);
        }
    }
    private void SetupItems()
    {
        for (int i = 0; i < data.scenes.Length; i++)
        {
            items[i].SetValue(data.scenes[i]);
            CanvasGroup group = items[i].GetComponent<CanvasGroup>();
            // Items unlock only when the phase is above 1; until then they are dimmed to 0.2 alpha
            // and cannot be clicked.
            group.alpha = playerGameData.GetPhase() > 1? 1 : 0.2f;
            items[i].GetComponent<UIButtonComplex>().interactable = group.interactable = playerGameData.GetPhase() > 1;
        }
    }
    private void LayoutItems()
    {
        int widthOffset = 282;
        int heightOffset = 72;
        int depthOffset = 142;
        int itemsPerLine = 3;
        for (int i = 0; i < items.Count; i++)
        {
            int x = i % itemsPerLine;
            int y = -Mathf.FloorToInt(i / (float)itemsPerLine);
            // In C#, y%2 is -1 on odd rows, so the offset is -142 and the row moves right. For
            // example, i=4 gives x=1, y=-1 and position (282+142, -72) = (424, -72).
            float offset = y%2 * depthOffset;
            items[i].GetComponent<RectTransform>().anchoredPosition = new Vector2(widthOffset * x - offset, heightOffset * y);
        }
        int lineCount = 4;
        // Example: containerX = -(846 + 28.2) / 2 = -437.1,
        // containerY = (288 + 72 + 64.8) / 2 = 212.4.
        float containerX = -(widthOffset * itemsPerLine + widthOffset * 0.10f) / 2;
        float containerY = (heightOffset * lineCount + heightOffset + heightOffset * 0.90f) / 2;
        (itemTemplate.transform.parent as RectTransform).anchoredPosition = new Vector2(containerX, containerY);
    }
    #endregion

    #region Click
    private void OnItemClick(int index)
    {
        string sceneName = data.scenes[index].sceneName;
        // Uses the loading screen when an instance exists, and otherwise falls back to a direct
        // scene load.
        if (UILoadingScene.instance)
        {
            UILoadingScene.instance.LoadScene(sceneName);
        }
        else
        {
            SceneLoader.Load(sceneName);
        }
        this.Hide();
    }
    #endregion
}
