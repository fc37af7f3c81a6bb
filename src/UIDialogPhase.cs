/*
 * Confirm fires onConfirm once, removes its listeners so the next showing starts empty, and hides.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class UIDialogPhase : UIScreen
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
