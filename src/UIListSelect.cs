/*
 * Drop-down style list picker. SetValue fills the list with buttons cloned from a hidden template,
 * one per option, and reuses clones left from earlier calls. Show activates the panel, sizes it to
 * at most four rows and starts a coroutine that moves a hover highlight with the arrow keys and
 * selects with Return. A click or Return hides the panel and raises onSelect with the index and
 * text. The CanvasGroup shows content only while isShow is set and options is non-empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class UIListSelect : MonoBehaviour
{
    [SerializeField] private Button template;
    [SerializeField] private ScrollRect scrollRect;
    private List<Button> items = new List<Button>();
    [SerializeField] private UIListSelectEvent _onSelect;
    private string[] options;
    private bool _isShow = false;

    [SerializeField] float sizeOffset = 14f;
    int currentHover = -1;
    public bool isShow => _isShow;
    public UIListSelectEvent onSelect => _onSelect;
    private const int maxItemsInView = 4;
    public void SetValue(string[] options)
    {
        this.options = options;
        
        template.gameObject.SetActive(false);
        for (int i = 0; i < items.Count; i++)
            items[i].gameObject.SetActive(false);

        // Only missing slots get new buttons; surplus older buttons stay inactive.
        for (int i = items.Count; i < options.Length; i++)
        {
            // A per-iteration copy, so each listener keeps its own index instead of the shared
            // loop variable's final value.
            int temp = i;
            var item = Instantiate(template, template.transform.parent);
            item.onClick.AddListener(() => Select(temp));
            items.Add(item);
        }

        for (int i = 0; i < options.Length; i++)
        {
            items[i].gameObject.SetActive(true);
            items[i].GetComponentInChildren<TMPro.TextMeshProUGUI>().text = options[i];
        }

        Hover(-1);
        CheckIfShowContent();
    }

    public void Show()
    {
        _isShow = true;
        gameObject.SetActive(true);
        ResizeByOptions();

        // Stopping first keeps repeated Show calls from running two listeners that would each
        // react to one key press.
        StopCoroutine("KeyDownListening");
        StartCoroutine("KeyDownListening");

        CheckIfShowContent();
    }
    public void Hide()
    {
        _isShow = false;
        gameObject.SetActive(false);

        StopCoroutine("KeyDownListening");
    }
    /// <summary>
    /// Hides by alpha rather than deactivation, so an empty list leaves the panel active but
    /// invisible and unclickable.
    /// </summary>
    private void CheckIfShowContent()
    {
        CanvasGroup cg = GetComponent<CanvasGroup>();
        if(options != null && options.Length != 0 && isShow)
        {
            cg.alpha = 1f;
            cg.interactable = true;
        }
        else
        {
            cg.alpha = 0f;
            cg.interactable = false;
        }
    }
    /// <summary>
    /// The panel starts inactive until Show is called.
    /// </summary>
    private void Awake()
    {
        gameObject.SetActive(false);
    }
    private void Select(int index)
    {
        Hide();
        onSelect.Invoke(index, options[index]);
    }
    private void ResizeByOptions()
    {
        RectTransform rt = transform as RectTransform;
        Vector2 size = rt.sizeDelta;
        float itemSize = (template.transform as RectTransform).sizeDelta.y;
        // Height covers at most four rows plus the offset, e.g. two 30-unit options with offset 14
        // give 74.
        size.y = (Mathf.Min(maxItemsInView, options.Length)) * itemSize + sizeOffset;
        rt.sizeDelta = size;
    }

    private void Hover(int index)
    {
        currentHover = index;

        for (int i = 0; i < items.Count; i++)
        {
            var tintCol = items[i].colors;
            tintCol.normalColor = (i == index) ? tintCol.highlightedColor : Color.clear;
            items[i].colors = tintCol;
        }

        float itemSize = (template.transform as RectTransform).sizeDelta.y;
        // With 10 options of height 30: scrollHeight 180, extent 1/6, and from the top, index 5
        // jumps to row 2, giving position 0.667.
        float scrollHeight = itemSize * (options.Length - maxItemsInView);
        if (scrollHeight <= 0f)
        {
            scrollRect.verticalNormalizedPosition = 1f;
            return;
        }
        float scrollExtentNormalized = itemSize / scrollHeight;
        float indexTopView = (1 - scrollRect.verticalNormalizedPosition) * scrollHeight / itemSize;
        float indexJumping = indexTopView;

        if (index < indexTopView) indexJumping = index;
        // Scrolls only when the index falls outside the visible four rows, aligning it to the
        // nearer edge.
        if (index > indexTopView + maxItemsInView - 1) indexJumping = index - maxItemsInView + 1;

        scrollRect.verticalNormalizedPosition = Mathf.Clamp(1 - scrollExtentNormalized * indexJumping, 0, 1);
    }
    private IEnumerator KeyDownListening()
    {
        while(true)
        {
            if(options != null && options.Length != 0)
            {
                if (Input.GetKeyDown(KeyCode.DownArrow))
                {
                    // From -1 (nothing hovered), Down moves to 0, and Up at 0 does nothing.
                    if (currentHover < options.Length - 1)
                        Hover(currentHover + 1);
                }
                else if (Input.GetKeyDown(KeyCode.UpArrow))
                {
                    if (currentHover > 0)
                        Hover(currentHover - 1);
                }
                else if (Input.GetKeyDown(KeyCode.Return))
                {
                    // Return does nothing until some item is hovered.
                    if (currentHover >= 0 && currentHover < options.Length)
                        Select(currentHover);
                }
            }
            yield return null;
        }
    }


    [System.Serializable] public class UIListSelectEvent : UnityEngine.Events.UnityEvent<int, string> { }
}
