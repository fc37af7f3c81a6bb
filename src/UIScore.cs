/*
 * Shows an integer score that is tweened from its current value to a new one. The value starts at
 * zero in Awake.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class UIScore : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI label;
    private int value;

    public void SetValue(int newValue, bool animated = true)
    {
        // The tween takes 2 seconds when animated and 0 otherwise. Each step stores the new
        // integer and refreshes the label.
        DOTween.To(() => value, x =>
            {
                value = x;
                label.text = value.ToString();
            },
            newValue, animated ? 2 : 0);
    }

    void Awake()
    {
        value = 0;
        label.text = value.ToString();
    }
}
