/*
 * Builds a dropdown-like single-choice list. A button opens a panel of toggles, one per option,
 * and picking a toggle sets value, closes the panel and raises onValueChanged with the index.
 * While the panel is open, a transparent full-screen blocker sits under it, so a click anywhere
 * else closes it. Toggles are cloned from the first Toggle under the template, kept after
 * ClearOptions and reused by later AddOptions calls. value also decides whether the label or the
 * placeholder is shown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class UIToggleGroupList : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_template;
    [SerializeField]
    private Button toggleButton;
    [SerializeField]
    private TextMeshProUGUI placeholder;
    [SerializeField]
    private TextMeshProUGUI label;

    [SerializeField]
    private bool m_interactable = true;
    [SerializeField]
    private List<string> m_options = new List<string>();
    /// <summary>
    /// -1, or any index outside the options, means nothing is chosen and the placeholder is shown.
    /// </summary>
    [SerializeField]
    private int m_value = -1;

    private List<Toggle> items = new List<Toggle>();
    private GameObject blocker;
    /// <summary>
    /// The first Toggle under the template, found and hidden on the first AddOptions call. It is
    /// never shown itself, only cloned.
    /// </summary>
    private Toggle itemBase;

    [System.Serializable]
    public class ToggleGroupListEvent : UnityEvent<int> { }
    public ToggleGroupListEvent onValueChanged;


    public bool interactable
    {
        get { return m_interactable; }
        // Changing interactability also closes an open panel.
        set { m_interactable = value; HideOptions(); }
    }

    public int value
    {
        get { return m_value; }
        set
        {
            // The panel closes on every assignment, even when the value does not change, so
            // picking the current option still closes it.
            HideOptions();
            if (m_value == value)
                return;

            m_value = value;
            // Turning every toggle off clears the old check mark. Their listeners act only on
            // true, so this does not set value again.
            foreach (var toggle in items)
                toggle.isOn = false;
            // The event fires before the label is updated and carries the raw value, which can be
            // out of range.
            this.onValueChanged.Invoke(m_value);

            var hasValue = value >= 0 && value < m_options.Count;
            placeholder.gameObject.SetActive(!hasValue);
            label.gameObject.SetActive(hasValue);
            if (hasValue)
                label.text = m_options[value];
        }
    }

    public void SetPlaceHolder(string value)
    {
        placeholder.text = value;
    }

    /// <summary>
    /// Appends to the options already there, then makes sure there is one toggle per option and
    /// resizes the panel to fit.
    /// </summary>
    public void AddOptions(IEnumerable<string> options)
    {
        m_options.AddRange(options);
        if (!itemBase)
        {
            itemBase = m_template.GetComponentInChildren<Toggle>();
            itemBase.gameObject.SetActive(false);
        }
        var container = itemBase.transform.parent as RectTransform;

        while (items.Count < m_options.Count)
        {
            // A new local is declared on each pass, so each listener captures its own index
            // instead of the final count.
            var index = items.Count;
            Toggle item = Instantiate(itemBase, container);
            item.onValueChanged.AddListener(x =>
            {
                if (x)
                    this.value = index;
            });
            items.Add(item);
        }

        for (int i = 0; i < items.Count; i++)
        {
            items[i].gameObject.SetActive(i < m_options.Count);
            // Turning on the toggle for the current value runs its listener, which sets value to
            // the same index and returns after HideOptions.
            items[i].isOn = m_value == i;
            // The modulo keeps hidden extra toggles from indexing past the option list; with no
            // options they are left blank.
            items[i].GetComponentInChildren<TextMeshProUGUI>().text = m_options.Count == 0 ? "" : m_options[i % m_options.Count];
        }

        // The container height is one template row per option. Example: 4 options with 30-high
        // rows gives 120.
        float size = ((itemBase.transform as RectTransform).sizeDelta.y * m_options.Count);
        container.sizeDelta = new Vector2(container.sizeDelta.x, size);

        // The outer template is made 14 taller than the container.
        m_template.sizeDelta = new Vector2(m_template.sizeDelta.x, size + 14);
    }

    /// <summary>
    /// Hides the toggles without destroying them and leaves value as it was, so the label may still
    /// show the old text.
    /// </summary>
    public void ClearOptions()
    {
        m_options.Clear();
        foreach (var toggle in items)
            toggle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing while not interactable. Otherwise it shows the panel and puts the blocker
    /// behind it.
    /// </summary>
    public void ShowOptions()
    {
        if (!m_interactable)
            return;

        m_template.gameObject.SetActive(true);
        BlockCanvas();
    }

    public void HideOptions()
    {
        m_template.gameObject.SetActive(false);
        UnblockCanvas();
    }

    /// <summary>
    /// Starts with the panel closed and the placeholder showing, and the toggle button opening the
    /// panel.
    /// </summary>
    void Start()
    {
        HideOptions();
        toggleButton.onClick.AddListener(ShowOptions);
        placeholder.gameObject.SetActive(true);
    }

    /// <summary>
    /// Creates a full screen button behind this list that when clicked, hides the options.
    /// </summary>
    private void BlockCanvas()
    {
        // An open panel already has a blocker, so a second ShowOptions adds no second one.
        if (blocker)
        {
            return;
        }

        var canvas = gameObject.GetComponentInParent<Canvas>();

        // The blocker gets its own Canvas so it can be sorted independently, and a
        // GraphicRaycaster so its button gets clicks.
        blocker = new GameObject("Blocker", new System.Type[] { typeof(Canvas), typeof(GraphicRaycaster) });
        blocker.transform.SetParent(canvas.transform);

        var blockerImg = blocker.AddComponent<Image>();
        blockerImg.color = Color.clear;
        var btn = blocker.AddComponent<Button>();
        btn.onClick.AddListener(HideOptions);

        var blockerCanvas = blocker.GetComponent<Canvas>();
        blockerCanvas.overrideSorting = true;
        // Sorting order 29999 places the blocker just under the list's own canvas at 30000 set
        // below.
        blockerCanvas.sortingOrder = 29999;

        // Blocker needs to be full screen
        var blockerRectTransform = blocker.GetComponent<RectTransform>();
        blockerRectTransform.anchorMax = new Vector2(1.0f, 1.0f);
        blockerRectTransform.anchorMin = new Vector2(0.0f, 0.0f);
        blockerRectTransform.sizeDelta = Vector2.zero;
        blockerRectTransform.anchoredPosition = Vector2.zero;

        // The list gets its own canvas above the blocker so its clicks are not caught by the blocker.
        if (!gameObject.GetComponent<Canvas>())
        {
            var c = gameObject.AddComponent<Canvas>();
            c.overrideSorting = true;
            c.sortingOrder = 30000;
            gameObject.AddComponent<GraphicRaycaster>();
        }
    }

    /// <summary>
    /// Runs only when a blocker exists. It removes the blocker and the Canvas and GraphicRaycaster
    /// on this object, so the list drops back into its parent canvas.
    /// </summary>
    private void UnblockCanvas()
    {
        if (blocker)
        {
            Destroy(blocker);
            Destroy(gameObject.GetComponent<GraphicRaycaster>());
            Destroy(gameObject.GetComponent<Canvas>());
        }
    }
}
