/*
 * Switches a target object to the activated setting when its alert's completion changes, starting
 * it in the opposite state. When it is switched on with animation enabled and no save entry exists
 * for this scene and object, this transform is shrunk and lifted, then scaled and moved back after
 * a delay. The save entry is written when the move finishes, so the animation plays once per save.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class CTRLGameObjectActive : CTRL
{
    /// <summary>
    /// Reset to 0 in every Awake and incremented by ShowItem, so the nth item shown after a scene
    /// load waits (n-1) × 0.5 s; e.g. the third waits 1 s.
    /// </summary>
    static int amount = 0;

    [SerializeField]
    GameObject _target;

    [SerializeField]
    bool activated;

    [SerializeField]
    bool showAnimated = true;

    [SerializeField]
    UnityEvent onAnimatedShow;

    Vector3 startPosition;
    Vector3 startScale;

    protected GameObject target
    {
        get
        {
            if (!_target)
            {
                _target = this.gameObject;
            }

            return _target;
        }
    }

    protected override void Awake()
    {
        target.SetActive(!activated);

        amount = 0;

        startPosition = transform.position;
        startScale = transform.localScale;

        base.Awake();
    }
    protected override void OnComplete()
    {
        target.SetActive(activated);

        if (activated && showAnimated && string.IsNullOrEmpty(SaveManager.GetTuple(GetSaveKey())))
        {
            DOTween.Kill(transform, false);
            transform.position += Vector3.up;
            transform.localScale = Vector3.zero;

            DOVirtual.DelayedCall(0.4f, ShowItem);
        }
    }

    void ShowItem()
    {
        DOVirtual.DelayedCall(amount * 0.5f,
            ()=>
            {
                onAnimatedShow.Invoke();
            }, true);

        transform.DOScale(startScale, 0.3f).SetDelay(amount * 0.5f);
        transform.DOMove(startPosition, 0.8f).SetDelay(amount * 0.5f).SetEase(Ease.InBack).OnComplete(OnShowItemComplete);

        amount++;
    }

    void OnShowItemComplete()
    {
        SaveManager.SetTuple(GetSaveKey(), "1");
    }

    string GetSaveKey()
    {
        return SceneManager.GetActiveScene().name + "_" + this.gameObject.name;
    }
}
