/*
 * Tweens the required Outline component's color to hoverColor on pointer enter and back to
 * normalColor on exit, over 0.3 s each.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;

[RequireComponent(typeof(Outline))]
public class UIButtonMeshOutline : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    
    [SerializeField] Color normalColor = Color.white, hoverColor = Color.yellow;

    public void OnPointerEnter(PointerEventData eventData) {
        var outline = GetComponent<Outline>();

        // The tween reads the current color when it starts, so an exit partway through an enter
        // blends from wherever the color had reached.
        DOTween.To(() => outline.OutlineColor, x => outline.OutlineColor = x, hoverColor, 0.3f);
    }

    public void OnPointerExit(PointerEventData eventData) {
        var outline = GetComponent<Outline>();

        DOTween.To(() => outline.OutlineColor, x => outline.OutlineColor = x, normalColor, 0.3f);
    }
}
