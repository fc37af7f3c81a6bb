/*
 * Adds a declared flag to pickable data; Declare and Undeclare set it and raise onDeclareChange,
 * while ResetStates clears it silently along with the picked state.
 */
using UnityEngine.Events;
using System;

public class DeclaredData : PickableData {
    [NonSerialized] public UnityEvent onDeclareChange = new UnityEvent();
    public bool declared { get; private set; } = false;
    public virtual string GetDeclaredTitle() {
        return string.Empty;
    }

    public void Declare() {
        declared = true;
        onDeclareChange.Invoke();
    }
    public void Undeclare() {
        declared = false;
        onDeclareChange.Invoke();
    }

    public override void ResetStates() {
        base.ResetStates();
        declared = false;
    }
}
