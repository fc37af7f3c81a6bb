/*
 * Keeps a UI element over a world-space target by scaling the target's viewport position by the
 * canvas size, every frame when useUpdate is set.
 */
using UnityEngine;

public class WorldToCanvas : MonoBehaviour
{
    [SerializeField] private bool useUpdate = true;
    [SerializeField] private Transform target;
    [SerializeField] private Vector3 worldOffset;
    private RectTransform rect;
    private RectTransform rectCanvas;

    public void Apply()
    {
        Vector2 viewportPoint = Camera.main.WorldToViewportPoint(target.position + worldOffset);
        // Viewport (0.5, 0.25) on a 1920x1080 canvas gives (960, 270), measured from the element's
        // anchor.
        rect.anchoredPosition = new Vector2(rectCanvas.sizeDelta.x * viewportPoint.x, rectCanvas.sizeDelta.y * viewportPoint.y);
    }

    private void OnEnable()
    {
        rect = GetComponent<RectTransform>();
        rectCanvas = rect.GetComponentInParent<Canvas>().GetComponent<RectTransform>();
    }

    private void Update()
    {
        if (useUpdate)
        {
            Apply();
        }
    }
}
