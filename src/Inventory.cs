/*
 * Tracks which items of a pickable database have been picked. In play mode, Awake subscribes to
 * every item's onPicked and caches the picked items. Each pick rebuilds that cache by scanning the
 * database and then raises onChange with the item, and OnDestroy removes the same listeners.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// L PickableDB
/// D PickableData
/// V Item Behaviour
/// </summary>
public abstract class Inventory<L, D, V> : ScriptableObject where L: PickableDB<D> where D: PickableData where V: Pickable<D> {
    [SerializeField]
    public PickableData.PickableDataEvent onChange;
    [SerializeField]
    public L database;
    /// <summary>
    /// Stays null until Awake runs in play mode.
    /// </summary>
    D[] pickedItems;

    public bool IsValid(D pickable) {
        return database.Contains(pickable);
    }

    public D[] GetItems() {
        // Returns the database's own array, not a copy.
        return database.pickables;
    }

    public D[] GetPickedItems() {
        return pickedItems;
    }

    protected virtual void Awake() {
        Debug.Log("listen itens: " + database);
        // Runs only in play mode, so loading the asset in the editor adds no listeners to the
        // items.
        if(Application.isPlaying) {
            foreach(var pickable in database.pickables) {
                pickable.onPicked.AddListener(OnPickedHandler);
            }
            pickedItems = FindPickedItems();
        }
    }

    protected virtual void OnDestroy() {
        Debug.Log("destroyt listen itens: " + database);
        if(database == null) return;
        foreach(var pickable in database.pickables) {
            pickable.onPicked.RemoveListener(OnPickedHandler);
        }
    }

    D[] FindPickedItems() {
        List<D> items = new List<D>();

        for(int i = 0; i < database.pickables.Length; i++) {
            if(database.pickables[i].picked)
                items.Add(database.pickables[i]);
        }

        return items.ToArray();
    }

    void OnPickedHandler(PickableData pickableData) {
        Debug.Log("on pick handler in inventory: " + database);
        pickedItems = FindPickedItems();
        onChange.Invoke(pickableData);
    }
}
