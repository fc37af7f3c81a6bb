/*
 * Confirm raises onConfirm, then clears its listeners and hides, so each showing needs fresh
 * listeners.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class UIDialogConfirmDocument : UIScreen
{
    [SerializeField]
    public UnityEvent onConfirm;

    public void Confirm()
    {
        onConfirm.Invoke();
        onConfirm.RemoveAllListeners();
        Hide();
    }

}
