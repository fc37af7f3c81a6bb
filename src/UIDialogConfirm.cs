/*
 * Shows a yes/no confirmation with a message and an optional hint, then raises onConfirm or
 * onCancel and hides.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class UIDialogConfirm : UIScreen
{

    [SerializeField]
    private TextMeshProUGUI descriptionLabel;
    [SerializeField]
    private TextMeshProUGUI hintLabel;
    [SerializeField]
    private LayoutGroup bodyLayout;


    [SerializeField]
    private TextMeshProUGUI YesLabel;

    [SerializeField]
    public UnityEvent onConfirm;

    [SerializeField]
    public UnityEvent onCancel;

    /// <summary>
    /// A null or empty hint hides the hint label and the yes button reads Sim; a hint is shown and
    /// marks it Sim*. The layout is rebuilt at once so the body fits the new text.
    /// </summary>
    public void SetValue(string message, string hint = "")
    {
        this.descriptionLabel.text = message;
        this.hintLabel.text = hint;
        this.hintLabel.gameObject.SetActive(!string.IsNullOrEmpty(hint));

        if(!string.IsNullOrEmpty(hint))
        {
            YesLabel.text = "Sim*";
        }
        else
        {
            YesLabel.text = "Sim";
        }

        LayoutRebuilder.ForceRebuildLayoutImmediate(bodyLayout.transform as RectTransform);
    }

    public void Confirm()
    {
        onConfirm.Invoke();
        // Both events are cleared after either answer, so callers must add their listeners again
        // for each question.
        onCancel.RemoveAllListeners();
        onConfirm.RemoveAllListeners();
        Hide();
    }

    public void Cancel()
    {
        onCancel.Invoke();
        onCancel.RemoveAllListeners();
        onConfirm.RemoveAllListeners();
        Hide();
    }
}
