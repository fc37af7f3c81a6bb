/*
 * Draws a vertical stack of progress items, one per phase value, cloning the template item0 as
 * needed. SetValue sizes the stack, then hands each item its value and index. Items left from an
 * earlier, longer call are not updated. ShowPhaseDescription opens the phase screen and forwards
 * the phase through onRequest.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Barra que descreve a evolução da compra
/// </summary>
public class UIProgressLevel : MonoBehaviour
{
    [SerializeField] private UIProgressLevelItem item0;
    [SerializeField] private ProgressRequestEvent onRequest;

    private UIProgressLevelItem[] items;

    public void SetValue(float[] values, bool animated = true)
    {
        SetNumberOfItens(values.Length);

        for(int i=0; i <values.Length; i++)
        {
            items[i].SetValue(values[i], i, animated);
        }
    }

    public void ShowPhaseDescription(int phase)
    {
        var screen = UIScreen.InvokeScreen<UIScreenPhase>();
        if(screen)
        {
            screen.SetValue(phase);
        }
        // Raised even when no screen was returned.
        onRequest.Invoke(phase);
    }

    /// <summary>
    /// items only grows; the first call seeds it with item0 at index 0.
    /// </summary>
    private void SetNumberOfItens(int amount)
    {
        if(items == null || items.Length == 0)
        {
            items = new UIProgressLevelItem[] { item0 };
        }

        var oldIndex = items.Length;

        if(amount <= oldIndex)
        {
            return;
        } 
        
        Array.Resize(ref items, amount);

        var rectT = item0.GetComponent<RectTransform>();
        for (int i = oldIndex; i < amount; i++)
        {
            var item = Instantiate(item0, rectT.parent);

            var itemT = (RectTransform)item.transform;
            // Each clone sits one row height plus 5 below the previous row; with height 40, index
            // 2 lands at y = -90.
            itemT.anchoredPosition = new Vector2(0, (rectT.rect.height + 5) * -i);
            // Moves the clone to the start of its parent's children, so it is drawn behind earlier
            // siblings.
            itemT.SetAsFirstSibling();

            // Labels are 1-based: index 0 shows "1".
            item.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = (i + 1).ToString();
            items[i] = item;
        }
    }

    [Serializable] public class ProgressRequestEvent : UnityEvent<int> {}
}
