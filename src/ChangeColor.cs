using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(TextMeshProUGUI))]
public class ChangeColor : MonoBehaviour
{
    /// <summary>
    /// Colour channels range 0 to 1, so values above 1 clamp to white.
    /// </summary>
    public Color newColor = new Color(255, 255, 255, 1);
    private TextMeshProUGUI texto;
    // Start is called before the first frame update
    void Start()
    {
        texto = GetComponent<TextMeshProUGUI>();
    }
    /// <summary>
    /// Needs Start to have run first, or the text reference is null.
    /// </summary>
    public void AlterarCor()
    {
        texto.color = newColor;
    }
}
