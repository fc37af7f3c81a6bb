/*
 * Collects buttons through AddBut. Once none of them is interactable, it enables the login button
 * and recolours text through the first ChangeColor found in the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIComputer : MonoBehaviour
{
    List<Button> buts = new List<Button>();

    public Button butLogin;
    private ChangeColor changeColor;

    // Start is called before the first frame update
    void Start()
    {
        changeColor = (ChangeColor)FindObjectOfType(typeof(ChangeColor));
    }
    public void AddBut(Button but)
    {
        buts.Add(but);
    }
    public void Verificar()
    {
        // With no buttons added, the loop is skipped and login is enabled at once.
        foreach (var b in buts)
        {
            if (b.interactable == true)
            {
                return;
            }
        }
        butLogin.interactable = true;
        changeColor.AlterarCor();
    }
}
