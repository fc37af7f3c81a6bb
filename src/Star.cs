/*
 * Pickable star tied to a phase; Use marks it used and raises onUsed, while Unuse and ResetStates
 * clear the flag without an event.
 */
using UnityEngine;
using System;
[Serializable]
public class Star : PickableData {
    public int phase;
    public string title;
    [TextArea]
    public string description;

    [NonSerialized] public PickableDataEvent onUsed = new PickableDataEvent();
    public bool used { get; private set; }

    public void Use() {
        used = true;
        onUsed.Invoke(this);
    }

    public void Unuse() {
        used = false;
    }

    public override void ResetStates () {
        base.ResetStates ();
        used = false;
    }
}
