/*
 * Editor-creatable database asset of Tip entries, with no members.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "TipDB", menuName="LT/Data/TipDB", order = 0)]
public class TipDB : PickableDB<Tip> {
}
