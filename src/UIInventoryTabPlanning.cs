using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Lists the picked alerts. Rows can be planned only while the player's data allows planning, and
/// a row's definition button raises onDetail.
/// </summary>
public class UIInventoryTabPlanning : UIInventoryTabAbstract
{
    [Serializable] public class AlertEvent : UnityEvent<Alert> { }

    public AlertEvent onDetail = new AlertEvent();

    [SerializeField] private UIAlertaItem template;
    [SerializeField] private Transform content;

    private List<UIAlertaItem> items = new List<UIAlertaItem>();

    /// <summary>
    /// Rows are reused rather than destroyed; a row stays subscribed to its alert until it is given
    /// another one or destroyed.
    /// </summary>
    public override void SetValue(AlertDB alerts, PlayerGameData playerGameData)
    {
        int count = 0;

        for (int i = 0; i < alerts.pickables.Length; i++)
        {
            if (!alerts.pickables[i].picked)
                continue;

            if (items.Count <= count)
            {
                UIAlertaItem item = Instantiate(template, content);
                item.onDefinition.AddListener(OnDefinition);
                items.Add(item);
            }

            items[count].gameObject.SetActive(true);
            items[count].SetValue(alerts.pickables[i]);
            items[count].interactable = playerGameData.AllowPlanning();
            count++;
        }

        for (int i = count; i < items.Count; i++)
            items[i].gameObject.SetActive(false);
    }

    private void OnDefinition(UIAlertaItem item)
    {
        onDetail.Invoke(item.currentAlert);
    }
}
