/*
 * Pickable tip with a title, a description and a star price defaulting to 1.
 */
using System;
using UnityEngine;

[Serializable]
public class Tip : PickableData {
    public string title;
    [TextArea] public string description;
    public int starPrice = 1;
}
