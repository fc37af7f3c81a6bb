using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lists every tip as a card; a tip can be bought only while enough collected, unused stars
/// remain.
/// </summary>
public class UIScreenTips : UIScreen
{
    [SerializeField] private TipDB tipDB;
    [SerializeField] private StarDB starDB;
    [SerializeField] private UITipsItem prefabWidget;
    [SerializeField] private Transform content;

    private List<UITipsItem> items = new List<UITipsItem>();

    protected override void Prepare()
    {
        base.Prepare();

        // Clears the old cards first, so reopening the screen does not duplicate entries.
        Clear();

        for (int i = 0; i < tipDB.pickables.Length; i++)
        {
            UITipsItem item = Instantiate(prefabWidget, content);
            // The id is the tip's index in the DB, which UIScreenTipsDetails expects.
            item.SetValue(tipDB.pickables[i], i);
            item.onBuy.AddListener(UpdateAllowBuy);
            items.Add(item);
        }

        UpdateAllowBuy();
    }

    /// <summary>
    /// Runs again after each purchase, since buying uses stars.
    /// </summary>
    private void UpdateAllowBuy()
    {
        int available = 0;
        for (int i = 0; i < starDB.pickables.Length; i++)
        {
            if (starDB.pickables[i].picked && !starDB.pickables[i].used)
                available++;
        }

        for (int i = 0; i < items.Count; i++)
        {
            items[i].SetAllowBuy(available >= tipDB.pickables[i].starPrice);
        }
    }

    private void Clear()
    {
        for (int i = 0; i < items.Count; i++)
        {
            Destroy(items[i].gameObject);
        }

        items.Clear();
    }
}
