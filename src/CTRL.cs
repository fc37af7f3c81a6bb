/*
 * Base for components that react to an Alert's activated, picked and solved events, filtered by a
 * serialized condition. Awake can first replay the alert's current flags, then subscribes to its
 * three events; OnDestroy removes those listeners. Each handler calls the matching subclass hook
 * only when the condition asks for that flag, then recomputes completion.
 */
using UnityEngine;

public abstract class CTRL : MonoBehaviour
{
    [SerializeField]
    bool dispatchInAwake = true;

    [SerializeField, Expandable]
    Alert alert;

    [SerializeField]
    CTRLCondition condition;

    protected bool _completeCache { get; private set; }

    protected virtual void Awake()
    {
        if (dispatchInAwake)
        {
            if (_completeCache)
                OnComplete();

            if (alert.activated)
                InvokeIfActivated();

            if (alert.picked)
                InvokeIfPicked(alert);

            if (alert.solved)
                InvokeIfSolved();
        }

        alert.onActived.AddListener(InvokeIfActivated);
        alert.onPicked.AddListener(InvokeIfPicked);
        alert.onSolved.AddListener(InvokeIfSolved);
    }

    protected virtual void OnDestroy()
    {
        alert.onActived.RemoveListener(InvokeIfActivated);
        alert.onPicked.RemoveListener(InvokeIfPicked);
        alert.onSolved.RemoveListener(InvokeIfSolved);
    }


    void InvokeIfActivated()
    {
        if (condition.ifActivated)
            OnActived();

        CheckIsComplete();
    }

    void InvokeIfPicked(PickableData pickableData)
    {
        if (condition.ifPicked)
            OnPicked();

        CheckIsComplete();
    }

    void InvokeIfSolved()
    {
        if (condition.ifSolved)
            OnSolved();

        CheckIsComplete();
    }

    void CheckIsComplete()
    {
        bool isComplete = IsComplete();
        // Comparing with the cache makes OnComplete fire on every change of the result, including
        // a change back to incomplete, but not on repeated events that leave it unchanged.
        if (isComplete != _completeCache)
        {
            _completeCache = isComplete;
            OnComplete();
        }
    }

    protected virtual bool IsComplete()
    {
        return condition.IsComplete(alert);
    }

    protected virtual void OnActived() { }

    protected virtual void OnPicked() { }

    protected virtual void OnSolved() { }

    protected virtual void OnComplete() { }

    [System.Serializable]
    public class CTRLCondition
    {
        public bool ifActivated;
        public bool ifPicked;
        public bool ifSolved;

        public virtual bool IsComplete(Alert alert)
        {
            // A flag the condition does not require always passes; e.g. only ifPicked set, with
            // the alert picked but not solved, gives true, and with all three flags false the
            // result is always true.
            return (!ifActivated || alert.activated)
                && (!ifPicked || alert.picked)
                && (!ifSolved || alert.solved);
        }
    }
}
