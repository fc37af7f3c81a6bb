using UnityEngine;

/// <summary>
/// Lists the approved alerts, each row with its supplier offer to buy.
/// </summary>
public class UIInventoryTabExecution : UIInventoryTabAbstract
{
    [SerializeField] private UIInventoryExecutionItem template;
    [SerializeField] private Transform content;

    public override void SetValue(AlertDB alerts, PlayerGameData playerGameData)
    {
        // Clears the old rows first, so refreshing the tab does not duplicate entries.
        Clear();

        for (int i = 0; i < alerts.pickables.Length; i++)
        {
            if (alerts.pickables[i].isApproved)
            {
                UIInventoryExecutionItem item = Instantiate(template, content);
                item.SetValue(alerts.pickables[i], playerGameData);
            }
        }
    }

    private void Clear()
    {
        for (int i = content.childCount - 1; i >= 0; i--)
        {
            Destroy(content.GetChild(i).gameObject);
        }
    }
}
