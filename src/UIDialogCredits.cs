/*
 * Confirm raises onConfirm, clears its listeners, calls SetMoney(2000000) on playerGameData and
 * hides the dialog.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class UIDialogCredits : UIScreen
{
    [SerializeField]
    public PlayerGameData playerGameData;

    [SerializeField]
    public UnityEvent onConfirm;

    public void Confirm()
    {
        onConfirm.Invoke();
        onConfirm.RemoveAllListeners();
        playerGameData.SetMoney(2000000);
        Hide();
    }

}
