/*
 * Shows an alert's details when the player tries to pick it up, then on closing either picks it up
 * or cancels the attempt. Once save data has loaded, OnLoad subscribes to every alert's
 * onTryPickup. Each attempt waits 0.2 seconds, fills the labels from that alert and shows the
 * screen. Confirm records the choice and hides; HideComplete acts on that choice only after the
 * hide animation ends. An inappropriate alert asks for one more confirmation, with a message
 * chosen by the sign of its points.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using System.Collections;

public class UIScreenAlert : UIScreen {

    [SerializeField]
    private AlertDB alerts;

    [SerializeField]
    TextMeshProUGUI ambientLabel;

    [SerializeField]
    TextMeshProUGUI descriptionLabel;

    [SerializeField]
    TextMeshProUGUI infoLabel;

    Alert currentAlert;

    bool isConfirmed;

    /// <summary>
    /// Only this path sets the flag; closing the screen any other way counts as a cancel.
    /// </summary>
    public void Confirm()
    {
        isConfirmed = true;
        Hide();
    }

    protected override void HideComplete()
    {
        if (isConfirmed)
        {
            if (currentAlert.inappropriate)
            {
                UIDialogConfirm dialog = UIScreen.InvokeScreen<UIDialogConfirm>();
                // Example: points of -5 select the first message; 0 or any positive value selects
                // the second.
                if(currentAlert.points < 0)
                {
                    dialog.SetValue("Não existe projeto pedagógico com justificativa para adquirir este item/serviço. Deseja continuar?", "");
                } else
                {
                    dialog.SetValue("Mesmo não sendo um item previsto no PDDE, existe um projeto pedagógico justificando a aquisição deste item. Deseja continuar?", "");
                }
                // The outcome is deferred to the dialog's buttons: confirm picks the alert up,
                // cancel abandons the attempt.
                dialog.onConfirm.AddListener(delegate {
                    currentAlert.Pickup();
                });
                dialog.onCancel.AddListener(delegate {
                    currentAlert.CancelTryPickup();
                });
            }
            else
            {
                currentAlert.Pickup();
            }
        }
        else {
            currentAlert.CancelTryPickup();
        }

        // Cleared before base.HideComplete, which may show a waiting screen.
        isConfirmed = false;

        base.HideComplete();
    }

    private void OnEnable()
    {
        // Subscribes now if loading finished before this object was enabled; removing before
        // adding keeps onLoad from holding this handler twice after repeated enables.
        if (SaveManager.IsLoaded())
        {
            OnLoad();
        }
        SaveManager.onLoad -= OnLoad;
        SaveManager.onLoad += OnLoad;
    }

    void OnLoad()
    {
        for (int i = 0; i < alerts.pickables.Length; i++)
        {
            alerts.pickables[i].onTryPickup.AddListener(OnTryPickup);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        SaveManager.onLoad -= OnLoad;

        for (int i = 0; i < alerts.pickables.Length; i++)
        {
            alerts.pickables[i].onTryPickup.RemoveListener(OnTryPickup);
        }
    }

    void OnTryPickup(PickableData pickableData)
    {
        // Started by method name, so this string must match CoroutineSetupByPickableData.
        StartCoroutine("CoroutineSetupByPickableData", pickableData);
    }

    IEnumerator CoroutineSetupByPickableData(PickableData pickableData)
    {
        // Short delay before filling and showing the screen.
        yield return new WaitForSeconds(0.2f);

        SetupByPickableData(pickableData);
    }

    void SetupByPickableData(PickableData pickableData)
    {
        // Handlers are only attached to AlertDB entries, so the data here comes from an alert.
        currentAlert = pickableData as Alert;

        ambientLabel.text = "AMBIENTE: <color=#FFF>" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        descriptionLabel.text = currentAlert.situation;
        // The suggestion line is left out when the suggestion is empty; the classification is
        // drawn in red for an inappropriate alert.
        infoLabel.text = 
            (string.IsNullOrEmpty(currentAlert.suggestion) ? "" : "Sugerido por: <color=#fff>" + currentAlert.suggestion + "</color>\n\n") +
            "Descrição:\n<color=#fff>" + currentAlert.details + "</color>\n\nClassificação de Bens e Serviços B.A. e N.A.:\n<color=" + (currentAlert.inappropriate ? "#AA0000" : "#fff") + ">" + currentAlert.alertType + "</color>";

        Show();
    }
}
