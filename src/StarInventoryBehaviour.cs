/*
 * Scene component that collects StarPickup objects into a StarInventory.
 */
using UnityEngine;


public class StarInventoryBehaviour : InventoryBehaviour<StarInventory, StarDB, Star, StarPickup> {
}
