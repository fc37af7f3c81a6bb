/*
 * Turns a horizontal mouse drag into a left or right request. Update watches the primary button: a
 * press records positions and starts ValidateInputDown, which a frame later accepts the press only
 * if nothing is selected and the pointer is not over a UI-layer object. Past 50 pixels of travel,
 * OnBeginDrag stops running tweens and OnDrag slides two gradients with the pointer. On release,
 * OnEndDrag fires a request if a gradient went nearly all the way, then tweens both back.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class UIDraggingRequest : MonoBehaviour
{
    [SerializeField] private RectTransform leftGradient;
    [SerializeField] private RectTransform rightGradient;

    [SerializeField] private UnityEvent onLeftRequest;
    [SerializeField] private UnityEvent onRightRequest;

    private struct DragData
    {
        public Vector2 delta { get { return position - lastPosition; } }
        public bool isDown;
        public bool isDragging;
        public Vector2 position;
        public Vector2 lastPosition;
        public Vector2 pressPosition;
        public float pressTime;
    }

    private DragData dragData;

    public void OnBeginDrag()
    {
        leftGradient.DOKill();
        rightGradient.DOKill();
    }

    public void OnDrag()
    {
        Vector2 leftPos = leftGradient.anchoredPosition;
        // Each gradient moves by half the frame's pointer movement, so 10 pixels right shifts it
        // 5. The left one is held between 0 and its width, and the right one between minus its
        // width and 0.
        leftPos.x = Mathf.Clamp(leftPos.x + dragData.delta.x * 0.5f, 0, leftGradient.rect.width);
        leftGradient.anchoredPosition = leftPos;

        Vector2 rightPos = rightGradient.anchoredPosition;
        rightPos.x = Mathf.Clamp(rightPos.x + dragData.delta.x * 0.5f, -rightGradient.rect.width, 0);
        rightGradient.anchoredPosition = rightPos;
    }

    public void OnEndDrag()
    {
        // A 3-unit margin counts a nearly full slide: with width 200, an x of 197 or more fires
        // onLeftRequest. The left side wins if both qualify.
        if (leftGradient.anchoredPosition.x >= leftGradient.rect.width - 3)
        {
            onLeftRequest.Invoke();
        }
        else if (rightGradient.anchoredPosition.x < -rightGradient.rect.width + 3)
        {
            onRightRequest.Invoke();
        }

        Rollback();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            dragData.pressPosition = dragData.lastPosition = dragData.position = Input.mousePosition;
            dragData.pressTime = Time.unscaledTime;
            StartCoroutine("ValidateInputDown");
        }

        if (Input.GetMouseButton(0) && dragData.isDown)
        {
            dragData.lastPosition = dragData.position;
            dragData.position = Input.mousePosition;
            if (!dragData.isDragging)
            {
                // The frame that crosses the threshold only starts the drag; the gradients begin
                // moving on the next frame.
                if (Vector2.Distance(dragData.position, dragData.pressPosition) > 50)
                {
                    dragData.isDragging = true;
                    OnBeginDrag();
                }
            }
            else
            {
                OnDrag();
            }
        }

        if (Input.GetMouseButtonUp(0))
        {
            if (dragData.isDragging)
            {
                OnEndDrag();
            }

            dragData.isDragging = false;
            dragData.isDown = false;
        }
    }

    System.Collections.IEnumerator ValidateInputDown()
    {
        // Waiting a frame lets the EventSystem handle the same click first, so the selection and
        // pointer checks below see its result.
        yield return null;
        if (!EventSystem.current.currentSelectedGameObject)
        {
            if (EventSystem.current.IsPointerOverGameObject() && EventSystem.current.currentInputModule is CustomStandaloneInputModule)
            {
                CustomStandaloneInputModule custom = (CustomStandaloneInputModule)EventSystem.current.currentInputModule;
                if (custom && custom.GetPointerData().pointerEnter && LayerMask.LayerToName(custom.GetPointerData().pointerEnter.layer) == "UI")
                    yield break;
            }

            dragData.isDown = true;
        }
    }

    private void Rollback()
    {
        rightGradient.DOAnchorPos(Vector2.zero, 0.5f);
        leftGradient.DOAnchorPos(Vector2.zero, 0.5f);
    }
}
