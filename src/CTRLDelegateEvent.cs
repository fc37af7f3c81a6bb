/*
 * Exposes the CTRL hooks as inspector UnityEvents, so each activation, pick, solve or completion
 * change is forwarded to whatever listeners are wired in the scene.
 */
using UnityEngine.Events;

public class CTRLDelegateEvent : CTRL
{
    public UnityEvent onActived;
    public UnityEvent onPicked;
    public UnityEvent onSolved;
    public UnityEvent onComplete;

    protected override void OnActived()
    {
        onActived.Invoke();
    }

    protected override void OnPicked()
    {
        onPicked.Invoke();
    }

    protected override void OnSolved()
    {
        onSolved.Invoke();
    }

    protected override void OnComplete()
    {
        onComplete.Invoke();
    }
}
