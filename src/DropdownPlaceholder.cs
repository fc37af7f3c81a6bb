/*
 * Swaps a dropdown's caption for a separate placeholder label while the dropdown's value is below
 * zero. OnEnable caches the dropdown, subscribes to its value changes and sets the starting state,
 * and OnDisable unsubscribes. Every path ends in SetupPlaceholder, which keeps isActive, the
 * placeholder and the caption in step.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

[RequireComponent(typeof(TMP_Dropdown))]
public class DropdownPlaceholder : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI placeholder;
    public bool isActive { get; private set; }

    private TMP_Dropdown dropdown;

    public void SetValue(string value)
    {
        placeholder.text = value;
    }

    /// <summary>
    /// Forces the placeholder on without touching dropdown.value, so it stays until the next value
    /// change of zero or more.
    /// </summary>
    public void Empty()
    {
        SetupPlaceholder(true);
    }

    private void OnEnable()
    {
        dropdown = GetComponent<TMP_Dropdown>();
        dropdown.onValueChanged.AddListener(OnValueChanged);

        SetupPlaceholder(dropdown.value < 0);
    }

    private void OnDisable()
    {
        dropdown.onValueChanged.RemoveListener(OnValueChanged);
    }

    private void OnValueChanged(int value)
    {
        SetupPlaceholder(value < 0);
    }

    private void SetupPlaceholder(bool activePlaceholder)
    {
        isActive = activePlaceholder;
        placeholder.gameObject.SetActive(activePlaceholder);
        dropdown.captionText.gameObject.SetActive(!activePlaceholder);
    }
}
