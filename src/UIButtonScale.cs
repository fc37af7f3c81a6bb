/*
 * Tweens target's uniform scale with pointer state, with press taking priority over hover; release
 * returns to hover or normal scale depending on whether the pointer is still over it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UIButtonScale : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {

    [SerializeField] Transform target;
    /// <summary>
    /// These three fields hold scale multipliers, not colors: hoverColor 1.1 scales target to (1.1,
    /// 1.1, 1.1).
    /// </summary>
    [SerializeField] float normalColor = 1f;
    [SerializeField] float hoverColor = 1.1f;
    [SerializeField] float pressColor = 0.95f;
    [SerializeField] float transitionDuration = 0.3f;

    bool isHovered;
    bool isPressed;

    public void OnPointerEnter (PointerEventData eventData) {
        this.isHovered = true;
        if(!isPressed) {
            // Ease.OutBack overshoots slightly past the target scale before settling.
            target.DOScale(Vector3.one * hoverColor, transitionDuration).SetEase(Ease.OutBack);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.isHovered = false;
        if(!isPressed) {
            target.DOScale(Vector3.one * normalColor, transitionDuration).SetEase(Ease.OutBack);
        }
    }

    public void OnPointerDown (PointerEventData eventData) {
        isPressed = true;
        target.DOScale(Vector3.one * pressColor, transitionDuration).SetEase(Ease.OutBack);
    }

    public void OnPointerUp (PointerEventData eventData) {
        isPressed = false;
        target.DOScale(Vector3.one * (isHovered ? hoverColor : normalColor), transitionDuration).SetEase(Ease.OutBack);
    }

}
