/*
 * Editor-creatable database asset of Star entries, with no members of its own.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "StarDB", menuName = "LT/Data/StarDB", order = 0)]
public class StarDB : PickableDB<Star> {
}
