/*
 * Holds public references to one toggle and three TextMeshPro labels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BaseItem : MonoBehaviour
{
    public Toggle toggle;
    public TextMeshProUGUI description;
    public TextMeshProUGUI area;
    public TextMeshProUGUI coast;
}
