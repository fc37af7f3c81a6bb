/*
 * Collects pickables by trigger contact and relays its inventory's change event. A collider
 * carrying the V component has its data picked up directly, without TryPickup, but only if the
 * inventory's database holds that data. While enabled, every inventory onChange is raised again on
 * this component's own onChange.
 */
using UnityEngine;

public abstract class InventoryBehaviour<T, L, D, V> : MonoBehaviour where T : Inventory<L, D, V> where L : PickableDB<D> where D: PickableData where V: Pickable<D> {
    [SerializeField] T inventory;
    [SerializeField]
    public PickableData.PickableDataEvent onChange;

    protected virtual void OnTriggerEnter(Collider other) {
        var pickable = other.GetComponent<V>();
        if(pickable) {
            var data = pickable.GetData();
            Debug.Log("Apply Collect item");
            if(inventory.IsValid(data)) {
                data.Pickup();
            }

        }
    }

    void OnEnable() {
        Debug.Log("Add listener in inventory by behaviour");
        inventory.onChange.AddListener(OnInventoryChange);
    }

    void OnDisable() {
        Debug.Log("Remove listener in inventory by behaviour");
        inventory.onChange.RemoveListener(OnInventoryChange);
    }

    void OnInventoryChange(PickableData target) {
        onChange.Invoke(target);
        Debug.Log("On Inventory is comllected");
    }
}
