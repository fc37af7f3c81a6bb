/*
 * Shows the hand cursor while hovered and the arrow otherwise, ignoring hover on a
 * non-interactable Selectable when checkInteractable is set.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIButtonCursor : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    
    [SerializeField] bool checkInteractable = true;
    
    bool isHovered;

    Selectable selectable;

    public void OnPointerEnter(PointerEventData eventData) {

        // With no Selectable on the object, the interactable check is skipped.
        if(selectable && checkInteractable && !selectable.interactable) {
            return;
        }

        isHovered = true;

        CursorController.instance.SetCursor(CursorController.CURSOR_TYPE.HAND);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isHovered = false;

        CursorController.instance.SetCursor(CursorController.CURSOR_TYPE.ARROW);
    }

    void OnDisable() {
        // The cursor is reset here if the object is disabled while hovered, and the instance check
        // covers the controller already being gone.
        if(isHovered && CursorController.instance) {
            CursorController.instance.SetCursor(CursorController.CURSOR_TYPE.ARROW);
        }
    }

    void Start() {
        selectable = GetComponent<Selectable>();
    }
}
