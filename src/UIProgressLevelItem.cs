/*
 * One bar of the progress stack: it animates a slider to its value and swaps sprites between on
 * and off looks depending on whether the value is positive. Only items whose slider is above zero
 * react to clicks, by raising onClick with their phase index, and show a hover shadow.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(UIButtonCursor))]
public class UIProgressLevelItem : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Slider slider;
    [SerializeField] private TMPro.TextMeshProUGUI label;

    [Header("Base")]
    [SerializeField] private Image baseShadow;
    [SerializeField] private Image baseImage;
    [SerializeField] private Image baseImageMask;
    [SerializeField] private Sprite baseOff;
    [SerializeField] private Sprite baseOn;

    [Header("Background")]
    [SerializeField] private Image backgroundImage;
    [SerializeField] private Sprite backgroundOff;
    [SerializeField] private Sprite backgroundOn;

    [SerializeField] private ProgressLevelEvent onClick;

    private int phaseIndex;

    public void SetValue(float value, int phaseIndex, bool animated = true)
    {
        this.phaseIndex = phaseIndex;
        // A duration of 0 applies the value without visible animation.
        slider.DOValue(value, animated ? 0.4f : 0);

        baseImage.sprite = value > 0 ? baseOn : baseOff;
        backgroundImage.sprite = value > 0 ? backgroundOn : backgroundOff;

        baseImageMask.gameObject.SetActive(value > 0);
        // The cursor component is enabled only for items that can be clicked.
        GetComponent<UIButtonCursor>().enabled = value > 0;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Checks the slider's current value, not the requested one, so while animating up from 0
        // the item stays unclickable until the slider moves past 0.
        if(slider.value > 0)
        {
            onClick.Invoke(phaseIndex);
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (slider.value > 0)
        {
            baseShadow.DOFade(1, 0.4f);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Fades out unconditionally, so a shadow shown earlier always disappears.
        baseShadow.DOFade(0, 0.4f);
    }

    [Serializable] public class ProgressLevelEvent : UnityEvent<int> { }
}
