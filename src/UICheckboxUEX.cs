/*
 * A one-way checkbox: clicking its button sets value to true, which disables the button, swaps in
 * the check sprite, recolours the outline and fires onChange.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class UICheckboxUEX : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Sprite checkSprite;
    [SerializeField] private Image outline;

    [SerializeField] private bool _value;
    public bool value
    {
        get { return _value; }
        set
        {
            // Assigning the value it already holds returns here, so onChange fires only on a real
            // change.
            if (_value == value)
                return;

            _value = value;
            button.interactable = !_value;

            // Setting false only makes the button interactable again; the sprite and outline
            // colour stay as they were.
            if (_value)
            {
                Image btnImage = button.targetGraphic as Image;
                if (btnImage)
                {
                    btnImage.sprite = checkSprite;
                }

                outline.color = new Color32(105, 177, 0, 255);
            }

            onChange.Invoke();
        }
    }

    [SerializeField] public UnityEvent onChange;

    private void Start()
    {
        button.onClick.AddListener(OnClickHandler);
    }

    private void OnClickHandler()
    {
        value = true;
    }
    
}
