/*
 * Asset holding an ordered array of UExStep entries.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UExData", menuName = "LT/Data/UExData", order = 0)]
public class UExData : ScriptableObject
{
    public UExStep[] steps;
}
