/*
 * Editor-creatable inventory asset that binds StarDB, Star and StarPickup together.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StarInventory", menuName = "LT/Data/Star Inventory")]
public class StarInventory : Inventory<StarDB, Star, StarPickup>  {
}
