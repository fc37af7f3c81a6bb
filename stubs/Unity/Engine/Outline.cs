// Stand-in for the QuickOutline asset's Outline component (global namespace): keeps the outline colour; nothing is drawn.
using UnityEngine;

public class Outline : MonoBehaviour
{
    public Color OutlineColor { get; set; } = Color.white;
}
