/*
 * Lets the player take one document. Without a view prefab the document is simply dragged to a
 * slot. A document with a documentView prefab first shows that view for an assign step, then
 * switches to dragging. SetValue resets the drag view, sets its image, removes any previous assign
 * view and picks the mode. When the assign view completes, its indices are stored and drag mode
 * returns with a 0.4 second animation. A finished drag asks for confirmation, then picks the
 * document up, notifies onComplete listeners once and hides.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

public class UIScreenCollectDocument : UIScreen {

    [SerializeField]
    private UIDragHandler documentView;

    [SerializeField]
    private MaskableGraphic slotView;

    [SerializeField]
    private MaskableGraphic tipsView;

    [SerializeField]
    Sprite defaultDocumentImage;

    /// <summary>
    /// Cleared after each invoke, so callers add their listener again for every document.
    /// </summary>
    [SerializeField]
    public UnityEvent onComplete;

    DeclaredData document;

    /// <summary>
    /// Last off-centre position of the drag view, where drag mode moves it back; assign mode moves
    /// it to the origin.
    /// </summary>
    Vector3 documentViewStartPosition;

    public void SetValue(DeclaredData document)
    {
        this.document = document;

        documentView.ResetInterface();

        Image image = documentView.GetComponent<Image>();
        // DeclaredData that is not a Document gets the default sprite.
        image.sprite = document is Document ? (document as Document).sprite : defaultDocumentImage;

        image.SetNativeSize();

        // Removes the first child, the assign view left from the previous document.
        if(documentView.transform.childCount > 0)
        {
            Destroy(documentView.transform.GetChild(0).gameObject);
        }

        if((this.document is Document) && (this.document as Document).documentView)
        {
            SetAssignMode();
        }
        else
        {
            SetDragMode();
        }

    }

    void SetAssignMode(float duration = 0)
    {
        if(document is Document == false)
        {
            return;
        }

        RectTransform rectTransform = documentView.GetComponent<RectTransform>();

        // Positions within 0.1 units of the origin (squared length 0.01) are not recorded, so the
        // centred assign position never replaces the remembered drag position.
        if (Vector3.SqrMagnitude(rectTransform.anchoredPosition) > 0.01f)
        {
            documentViewStartPosition = rectTransform.anchoredPosition;
        }

        // Disabling the drag handler keeps the document from being dragged during the assign step.
        documentView.enabled = false;

        rectTransform.DOAnchorPos(Vector2.zero, duration).SetUpdate(true);

        // The slot is deactivated once its fade ends; SetDragMode reactivates it before fading it
        // back in.
        slotView.DOFade(0, duration).SetUpdate(true).OnComplete(() => { slotView.gameObject.SetActive(false); });


        tipsView.DOFade(0, duration).SetUpdate(true);

        // The new view's completion brings the assign indices back to OnAssignComplete.
        Instantiate((document as Document).documentView, documentView.transform).onComplete.AddListener(OnAssignComplete);
    }

    void SetDragMode(float duration = 0)
    {
        RectTransform rectTransform = documentView.GetComponent<RectTransform>();

        if (Vector3.SqrMagnitude(rectTransform.anchoredPosition) > 0.01f)
        {
            documentViewStartPosition = rectTransform.anchoredPosition;
        }

        documentView.enabled = true;
        slotView.gameObject.SetActive(true);

        slotView.DOFade(1, duration).SetUpdate(true);

        tipsView.DOFade(1, duration).SetUpdate(true);

        rectTransform.DOAnchorPos(documentViewStartPosition, duration).SetUpdate(true);
    }

    void OnAssignComplete(int[] assigns)
    {
        if (document is Document == false)
        {
            return;
        }

        (document as Document).assigns = assigns;

        // The 0.4 second duration animates the return to drag mode, unlike the instant switch made
        // by SetValue.
        SetDragMode(0.4f);
    }

    protected override void Awake()
    {
        base.Awake();

        documentView.onComplete.AddListener(OnCollectComplete);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        documentView.onComplete.RemoveListener(OnCollectComplete);
    }

    void OnCollectComplete()
    {
        UIDialogConfirmDocument screen = UIScreen.InvokeScreen<UIDialogConfirmDocument>();

        // Pickup, the onComplete notification and hiding happen only when the dialog is confirmed.
        screen.onConfirm.AddListener(delegate {

            document.Pickup();
            onComplete.Invoke();
            onComplete.RemoveAllListeners();

            Hide();
        });
    }

}
