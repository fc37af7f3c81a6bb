/*
 * Acts as a drop target for dragged items. While a drag is over it, it highlights and stops its
 * container's children from catching raycasts, and a drop makes the item return into its
 * container. onPrepareToChange fires at once and onChange fires 0.9 s later, and another drop
 * inside that window restarts the delay so onChange fires once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;

public class UIAccountabilitySlot : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IDropHandler
{
    [SerializeField] RectTransform _container;
    public UnityEvent onChange, onPrepareToChange;

    CanvasGroup grp;

    public RectTransform container { get => _container; }
    Tween delayToDispatchChange;

    public void Focus () {
        
        GetComponent<Image>().DOColor(new Color(255, 241, 0), 0.2f);
    }

    public void Unfocus () {
        GetComponent<Image>().DOColor(new Color32(111, 108, 249, 255), 0.2f);
    }

    public void Clear () {
        foreach (var t in container.GetComponentsInChildren<Transform>()) {
            if(t != container ) {
                Destroy(t.gameObject);
            }
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if(eventData.dragging) {
            // Stops items already in the container from catching the drop, so OnDrop reaches this
            // slot.
            grp.blocksRaycasts = false;
            this.Focus();
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        grp.blocksRaycasts = true;
        this.Unfocus();
    }

    public void OnDrop(PointerEventData eventData)
    {
        if(!eventData.pointerDrag) return;

        var drag = eventData.pointerDrag.GetComponent<UIAccountabilityItem>();

        if(!drag) return;

        drag.SetSlot(this);        

        onPrepareToChange.Invoke();

        if(delayToDispatchChange != null) {
            delayToDispatchChange.Kill();
        }

        // The item's 0.4 s shrink plus 0.4 s regrow end at 0.8 s, so after 0.9 s the item is
        // already sitting in the container.
        delayToDispatchChange = DOVirtual.DelayedCall(0.9f, () => DispatchOnChange());
    }

    void Awake () {
        grp = container.gameObject.AddComponent<CanvasGroup>();
    }

    void DispatchOnChange () {
        onChange.Invoke();
        
        if(delayToDispatchChange != null) {
            delayToDispatchChange = null;
        }

    }
}
