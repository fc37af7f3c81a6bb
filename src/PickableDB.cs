/*
 * Editor asset holding an array of pickable data, with lookup, bulk state reset and a picked
 * count. Contains uses Array.IndexOf, so it matches by equality with a stored entry. Reset, which
 * the editor calls when the asset is created or reset, empties the array.
 */
using UnityEngine;
using System;

public abstract class PickableDB<T> : ScriptableObject where T : PickableData {
    [SerializeField]
    [Expandable]
    public T[] pickables;

    public bool Contains(T pickable) {
        return Array.IndexOf(pickables, pickable) != -1;
    }

    public virtual void ResetStatus() {
        for(int i = 0; i < pickables.Length; i++) {
            pickables[i].ResetStates();
        }
    }

    public int Length {
        get {
            return pickables.Length;
        }
    }

    public int GetNumberOfPicked() {
        int count = 0;
        for(int i = 0; i < pickables.Length; i++) {
            if(pickables[i].picked) {
                count++;
            }
        }
        return count;
    }

    public void Clear() {
        pickables = new T[0];
    }

    void Reset() {
        Clear();
    }
}
