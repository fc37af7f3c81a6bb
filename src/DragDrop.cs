/*
 * Lets a UI element be dragged out of its slot and dropped into another. On press it records the
 * grandparent container, turns off that container's vertical layout and shrinks. While dragging it
 * moves under a fixed area object, and trigger contacts with objects tagged SlotUI choose the drop
 * target. On release it is reparented there and re-centred, and the layout is turned back on.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class DragDrop : MonoBehaviour, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
{
    private Transform parentIni, parentActual;

    private BoxCollider2D collider;

    private Transform areaMov;

    private VerticalLayoutGroup verticalLayoutGroup;

    private int orderHierarchy;

    private void Start()
    {
        collider = GetComponent<BoxCollider2D>();
        areaMov = GameObject.Find("BodyAccountability").transform;
    }
    public void OnDrag(PointerEventData eventData)
    {
        (transform as RectTransform).anchoredPosition += eventData.delta;
        // It is the parent wrapper that moves to areaMov, so the whole wrapper leaves its layout
        // group during the drag.
        transform.parent.SetParent(areaMov);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        transform.parent.SetParent(parentActual);
        transform.localPosition = Vector3.zero;
        // Puts the wrapper back at the sibling index taken on press, so it keeps its old position
        // in the order of the new container.
        transform.parent.SetSiblingIndex(orderHierarchy);
        verticalLayoutGroup.enabled = true;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        collider.enabled = true;
        parentIni = parentActual = transform.parent.parent;
        // The layout is switched off so it cannot snap the item back while it moves; OnEndDrag
        // turns it back on, so OnPointerDown must run before it.
        verticalLayoutGroup = parentActual.GetComponent<VerticalLayoutGroup>();
        verticalLayoutGroup.enabled = false;
        transform.DOScale(.9f, .25f);
        orderHierarchy = transform.parent.GetSiblingIndex();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        transform.DOScale(1, .25f);
        collider.enabled = true;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.transform.CompareTag("SlotUI"))
            parentActual = collision.transform;
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.transform.CompareTag("SlotUI"))
            parentActual = parentIni;
    }
}
