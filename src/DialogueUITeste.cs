/*
 * Holds references to dialogue UI elements plus a delay value; it has no behaviour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogueUITeste : MonoBehaviour
{
    public TextMeshProUGUI dialogName;
    public TextMeshProUGUI dialogText;
    public Image dialoguePortrait;
    public GameObject dialogBox;
    public GameObject multiplasOpcoes;
    public float delay = 0.001f;
}
