/*
 * Lets a UI element be dragged onto a UISlotHandler target, following the pointer in canvas units.
 * While dragging, the slot under the pointer is opened and the previous one closed. Dropping on a
 * slot jumps, shrinks and fades the element into it and fires onComplete about 1.2 seconds later;
 * dropping elsewhere snaps it back. Cache has to run before the other handlers, so OnBeginDrag and
 * ResetInterface call it first.
 */
using System.Collections;
using Cinemachine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;

public class UIDragHandler : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    [SerializeField] private MaskableGraphic TextRef;
    [SerializeField] public UnityEvent onComplete;

    private Vector2 startPosition;
    private UISlotHandler currentSlot;
    private RectTransform trans;
    private CanvasGroup canvasGrp;
    private CanvasScaler _canvasScaler;

    public void OnBeginDrag(PointerEventData eventData)
    {
        Cache();
        
        // With raycasts off, pointerEnter reports what lies beneath the dragged element, such as a
        // slot, rather than the element itself.
        canvasGrp.blocksRaycasts = false;
        // SetUpdate(true) runs the tween on unscaled time, so it still plays when Time.timeScale
        // is zero.
        TextRef.DOFade(0, 0.3f).SetUpdate(true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        trans.anchoredPosition += UnscaleEventDelta(eventData.delta);

        UISlotHandler current = eventData.pointerEnter?.GetComponent<UISlotHandler>();
        
        if (current)
        {
            if (currentSlot != null && currentSlot != current)
                currentSlot.ChangeToClosed();
            currentSlot = current;
            currentSlot.ChangeToOpen();
        }
        else if (currentSlot!= null)
        {
            currentSlot.ChangeToClosed();
            currentSlot = null;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        canvasGrp.blocksRaycasts = true;

        UISlotHandler current = eventData.pointerEnter?.GetComponent<UISlotHandler>();
        if (current)
        {
            RectTransform rect = current.transform as RectTransform;
            trans.DOJumpAnchorPos(rect.anchoredPosition, 400, 1, 0.7f).SetUpdate(true);
            canvasGrp.DOFade(0, 1).SetEase(Ease.OutExpo).SetUpdate(true).OnComplete(current.ChangeToClosed);
            trans.DOScale(new Vector3(0.5f, 0.5f), 1).SetUpdate(true);
            StartCoroutine("DelayToComplete", 1.2f);
        }
        else
        {
            trans.anchoredPosition = startPosition;
            TextRef.DOFade(1, 0.3f).SetUpdate(true);
        }

    }

    public void ResetInterface()
    {
        Cache();

        trans.anchoredPosition = startPosition;
        trans.localScale = new Vector3(1, 1, 1);
        canvasGrp.alpha = 1;
        TextRef.DOFade(1, 0.3f).SetUpdate(true);
    }

    Vector2 UnscaleEventDelta(Vector2 vec)
    {
        Vector2 reference = _canvasScaler.referenceResolution;
        Vector2 screen = new Vector2(Screen.width, Screen.height);
        float widthRate = screen.x / reference.x;
        float heightRate = screen.y / reference.y;
        // matchWidthOrHeight blends the two ratios in log space, as the CanvasScaler does, 0
        // meaning width only and 1 height only.
        float rate = Mathf.Pow(widthRate, 1 - _canvasScaler.matchWidthOrHeight) * Mathf.Pow(heightRate, _canvasScaler.matchWidthOrHeight);
        // Example: a 1920x1080 reference on a 960x540 screen gives both rates 0.5, so a 10 pixel
        // delta moves the element 20 canvas units.
        return vec / rate;
    }

    IEnumerator DelayToComplete(float delay = 1.2f)
    {
        float time = Time.unscaledTime;
        // Unscaled time keeps the wait running during a pause, and the 1.2 seconds outlast the
        // one-second fade and scale tweens.
        while(Time.unscaledTime-time <= delay)
        {
            yield return null;
        }
        OnComplete();
    }

    void OnComplete()
    {
        onComplete.Invoke();
    }

    void Cache()
    {
        if (trans == null)
        {
            trans = GetComponent<RectTransform>();
            canvasGrp = GetComponent<CanvasGroup>();
            _canvasScaler = GetComponentInParent<CanvasScaler>();
            // The start position is captured only on the first call, so later drops and resets
            // return the element to where it sat before its first drag or reset.
            startPosition = trans.anchoredPosition;
        }
    }
}
