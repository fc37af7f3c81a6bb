/*
 * Animates a RectTransform's height between minValue and maxValue. On each tween frame it forces
 * the parent vertical layout to rebuild so that siblings follow. isShow records the last
 * direction, so a repeated call in the same direction is ignored.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RectTransformSlideTween : MonoBehaviour
{
    [SerializeField]
    private float duration = 0.3f;

    [SerializeField]
    private float minValue;
    
    [SerializeField]
    private float maxValue;
    
    private RectTransform rect;

    private bool isShow;
    
    public void Change(bool isShow)
    {
        if (isShow)
        {
            // Here shown means the tall size: Change(true) slides to maxValue.
            SlideDown();
        }
        else
        {
            SlideUp();
        }
    }
    
    public void Toggle()
    {
        if (!rect)
        {
            rect = GetComponent<RectTransform>();
        }
        
        float y = rect.sizeDelta.y;
        
        // Chooses the direction from the current height: with min 0 and max 100, a height of 30 is
        // nearer min, so it slides down to 100.
        if (Mathf.Abs(y-minValue) < Mathf.Abs(y-maxValue))
        {
            SlideDown();
        }
        else
        {
            SlideUp();
        }
    }
    
    public void SlideDown()    
    {
        if (isShow)
            return;

        isShow = true;

        Slide(maxValue);
    }
    
    public void SlideUp()    
    {
        if (!isShow)
            return;

        isShow = false;

        Slide(minValue);
    }
    
    public void Slide(float size)    
    {
        if (!rect)
        {
            rect = GetComponent<RectTransform>();
        }

        VerticalLayoutGroup vl = rect.GetComponentInParent<VerticalLayoutGroup>();

        // The tween runs only when a VerticalLayoutGroup is found on this object or a parent; the
        // caller has already set isShow either way.
        if (vl)
        {
            RectTransform prect = vl.transform as RectTransform;

            rect.DOSizeDelta(new Vector2(rect.sizeDelta.x, size), duration, false).OnUpdate(() => LayoutRebuilder.ForceRebuildLayoutImmediate(prect));
        }
    }
}
