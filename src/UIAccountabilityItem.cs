/*
 * Lets a labelled card be dragged onto slots and then settle into the slot it last belongs to.
 * Begin-drag lifts dragTarget to the canvas root and turns its raycasts off so the slot underneath
 * gets the drop, and that slot's OnDrop calls SetSlot before Unity sends OnEndDrag. OnEndDrag
 * shrinks the card, then Rollback moves this object into previousSlot's container and regrows it,
 * so an unaccepted drop sends it back to its starting slot.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using DG.Tweening;

public class UIAccountabilityItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerEnterHandler, IPointerExitHandler
{   
    [SerializeField] RectTransform dragTarget;
    [SerializeField] Image feedbackImage;

    [SerializeField] TextMeshProUGUI labelField;
    DeclaredData document;

    /// <summary>
    /// Set from the parent on begin drag and replaced by a slot's OnDrop; Rollback moves the item
    /// into this slot's container.
    /// </summary>
    UIAccountabilitySlot previousSlot;
    Vector2 previousAnchoredPosition;
    CanvasGroup grp;
    
    CanvasScaler _canvasScaler;

    public void SetValue (DeclaredData document) {
        this.document = document;
        labelField.text = this.document.GetDeclaredTitle();
    }

    public DeclaredData GetValue () {
        return document;
    }

    public void ShowDocument () {
        UIScreen.InvokeScreen<UIScreenDocument>().SetValue(document);
    }

    public void SetSlot (UIAccountabilitySlot slot) {
        this.previousSlot = slot;
    }

    public void Focus () {
        feedbackImage.color = new Color32(251, 172, 0, 255);
    }

    public void Unfocus () {
        feedbackImage.color = new Color32(108, 108, 241, 255);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        this.Focus();

        grp.interactable = false;
        grp.blocksRaycasts = false;

        previousSlot = this.GetComponentInParent<UIAccountabilitySlot>();
        // worldPositionStays true keeps the card at its on-screen spot while it moves to the
        // canvas root, where it becomes the last child and draws over the rest of that canvas.
        dragTarget.SetParent(this.GetComponentInParent<Canvas>().transform, true);
    }


    public void OnDrag(PointerEventData eventData)
    {
        // eventData.delta is in screen pixels while anchoredPosition is in canvas units, so the
        // delta is divided by the canvas scale first.
        dragTarget.anchoredPosition += UnscaleEventDelta(eventData.delta);
    }


    public void OnEndDrag(PointerEventData eventData)
    {
        this.Unfocus();

        grp.interactable = true;
        grp.blocksRaycasts = true;

        // Rollback runs only after the shrink ends, so the move into the new slot happens while
        // the card is at scale zero.
        dragTarget.DOScale(0f, 0.4f).SetEase(Ease.InBack).OnComplete(() => Rollback());
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        this.Focus();
    }


    public void OnPointerExit(PointerEventData eventData)
    {
        this.Unfocus();
    }

    void Awake () {
        previousAnchoredPosition = dragTarget.anchoredPosition;
        grp = dragTarget.gameObject.AddComponent<CanvasGroup>();
        _canvasScaler = this.GetComponentInParent<CanvasScaler>();
    }
    
    /// <summary>
    /// Blends the width and height ratios linearly by the scaler's match: at reference 1920x1080,
    /// screen 960x540 and match 0.5, the factor is 0.5, so a 10px delta moves 20 units.
    /// </summary>
    Vector2 UnscaleEventDelta (Vector2 vec) {
        Vector2 referenceResolution = _canvasScaler.referenceResolution;
        Vector2 screenSize = new Vector2(Screen.width, Screen.height);

        float widthScale = screenSize.x / referenceResolution.x;
        float heightScale = screenSize.y / referenceResolution.y;

        float scaleFactor = Mathf.Lerp(widthScale, heightScale, _canvasScaler.matchWidthOrHeight);

        return vec / scaleFactor;
    }

    void Rollback () {
        dragTarget.SetParent(base.transform);
        this.transform.SetParent(previousSlot.container, false);
        dragTarget.anchoredPosition = previousAnchoredPosition;
        dragTarget.DOScale(1f, 0.4f).SetEase(Ease.OutBack);
    }

}
