/*
 * Shows the title and description of one collected tip, scrolled to the top.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenTipsDetails : UIScreen
{
    [SerializeField] private TipDB tipDBs;
    [SerializeField] private TextMeshProUGUI title;
    [SerializeField] private TextMeshProUGUI description;
    [SerializeField] private Scrollbar scroolVertical;

    private int currentIndex;
    private List<int> idsCol = new List<int>();

    public void SetValue(int tipId)
    {
        idsCol.Clear();
        int index = 0;
        for (int i = 0; i < tipDBs.pickables.Length; i++)
        {
            // Records how many picked tips come before tipId, which is its position in idsCol.
            // With picked ids 0, 2 and 5 and a tipId of 5, index is 2, and idsCol[2] is 5.
            if (i == tipId)
                index = idsCol.Count;

            if (tipDBs.pickables[i].picked)
                idsCol.Add(i);
        }

        ShowTip(index);
    }

    private void ShowTip(int index)
    {
        currentIndex = index;
        var tip = tipDBs.pickables[idsCol[index]];

        // A vertical scrollbar value of 1 is the top of the content.
        scroolVertical.value = 1;
        title.text = tip.title;
        description.text = tip.description;
    }
}
