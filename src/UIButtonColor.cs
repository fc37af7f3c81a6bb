/*
 * Recolors a graphic from pointer state, with press taking priority over hover; on release it
 * returns to the hover or normal color depending on whether the pointer is still over it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIButtonColor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler {
    
    [SerializeField] public Graphic graphic;
    [SerializeField] public Color normalColor = Color.white;
    [SerializeField] public Color hoverColor = Color.white;
    [SerializeField] public Color pressColor = Color.white;

    bool isHovered;
    bool isPressed;

    public void OnPointerEnter (PointerEventData eventData) {
        this.isHovered = true;
        // While pressed, entering or leaving only records hover, so the press color holds until
        // release.
        if(!isPressed) {
            graphic.color = hoverColor;
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        this.isHovered = false;
        if(!isPressed) {
            graphic.color = normalColor;
        }
    }

    public void OnPointerDown (PointerEventData eventData) {
        isPressed = true;
        graphic.color = pressColor;
    }

    public void OnPointerUp (PointerEventData eventData) {
        isPressed = false;
        graphic.color = isHovered ? hoverColor : normalColor;
    }

}
