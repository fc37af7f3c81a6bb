/*
 * Editor-creatable asset holding an array of sprites named assigns.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AssignDB", menuName = "LT/Data/AssignDB", order = 0)]
public class AssignDB : ScriptableObject {
    public Sprite[] assigns;
}
