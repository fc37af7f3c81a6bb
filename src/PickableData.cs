/*
 * Base asset for anything pickable. TryPickup only records a suggestion and raises onTryPickup,
 * leaving picked unchanged, while Pickup sets picked and raises onPicked, which inventories and
 * scene pickups listen to.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

public abstract class PickableData : ScriptableObject {
    [Serializable]
    public class PickableDataEvent : UnityEvent<PickableData> { }

    /// <summary>
    /// NonSerialized, so listeners are never saved into the asset and each new instance starts with
    /// empty events.
    /// </summary>
    [NonSerialized] public PickableDataEvent onPicked = new PickableDataEvent();
    [NonSerialized] public PickableDataEvent onTryPickup = new PickableDataEvent();
    [NonSerialized] public PickableDataEvent onCancelTryPickup = new PickableDataEvent();

    public bool picked {get; private set;}
    public string suggestion {get; private set;}

    [ContextMenu("Pickup")]
    public virtual void Pickup() {
        picked = true;
        onPicked.Invoke(this);
    }

    public virtual void TryPickup(string suggestion = "") {
        this.suggestion = suggestion;
        onTryPickup.Invoke(this);
    }

    public virtual void CancelTryPickup() {
        onCancelTryPickup.Invoke(this);
    }

    [ContextMenu("Reset States")]
    public virtual void ResetStates() {
        picked = false;
        suggestion = string.Empty;
    }

    [ContextMenu("Reset Events")]
    public virtual void ResetEvents() {
        onPicked.RemoveAllListeners();
        onTryPickup.RemoveAllListeners();
        onCancelTryPickup.RemoveAllListeners();
    }

    /// <summary>
    /// Clears both the state and every listener, whereas ResetStates alone keeps the listeners
    /// attached.
    /// </summary>
    public virtual void Reset() {
        ResetStates();
        ResetEvents();
    }
}
