/*
 * Swaps the image's sprite between the open and the closed sprite on request.
 */
using UnityEngine;
using UnityEngine.UI;


public class UISlotHandler : MonoBehaviour
{
    [SerializeField] private Sprite closed;
    [SerializeField] private Sprite open;

    [SerializeField] private Image componentImg;


    public void ChangeToOpen()
    {
        componentImg.sprite = open;
    }

    public void ChangeToClosed()
    {
        componentImg.sprite = closed;
    }
}
