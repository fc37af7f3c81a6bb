/*
 * Lets the player choose which collected documents and alerts go to audit, using two slots:
 * available and selected. Prepare rebuilds both slots from DocumentDB and AlertDB on every show,
 * placing each entry by its current declared flag. Hiding writes the final placement back to the
 * data as declared or undeclared. Slot events keep the submit button enabled only while the
 * selected slot holds an item, and disabled between a slot's prepare-to-change and change events.
 * Submit chains a confirmation dialog, a finish dialog and the final screen.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;


public class UIScreenAccountability : UIScreen {

    [SerializeField]
    DocumentDB documentDB;

    [SerializeField]
    AlertDB alertDB;

    [SerializeField]
    private UIAccountabilityItem template;

    [SerializeField]
    private UIAccountabilitySlot slotDocumentsAvailable;

    [SerializeField]
    private UIAccountabilitySlot slotDocumentsSelected;

    [SerializeField]
    private Selectable submitButton;

    const string CONFIRM_MESSAGE = "Deseja realmente enviar a Documentação para auditoria?";
    const string CONFIRM_HINT = "<color=red><size=15px>*Se optar por SIM, você irá finalizar esta partida.</color></size>\nA Prestação de Contas será feita com base apenas na documentação selecionada para auditoria.\nEm seguida, será anunciado o resultado do seu desempenho e a sua pontuação no ranking.";

    public void Submit()
    {
        // Nothing happens if no UIDialogConfirm is registered; confirming opens UIDialogFinish,
        // whose confirm opens UIScreenFinish.
        UIDialogConfirm dialogScreen = UIScreen.InvokeScreen<UIDialogConfirm>();
        if (dialogScreen)
        {
            dialogScreen.SetValue(CONFIRM_MESSAGE, CONFIRM_HINT);
            dialogScreen.onConfirm.AddListener(delegate {

                UIDialogFinish dialogFinishScreen = UIScreen.InvokeScreen<UIDialogFinish>();
                if (dialogFinishScreen)
                {
                    dialogFinishScreen.onConfirm.AddListener(delegate
                    {
                        UIScreen.InvokeScreen<UIScreenFinish>();
                    });
                }
            });
        }
    }

    protected override void Prepare()
    {
        base.Prepare();

        slotDocumentsAvailable.Clear();

        slotDocumentsSelected.Clear();

        // Only picked documents are listed; a declared one starts in the selected slot and the
        // rest start in the available slot.
        for (int i = 0; i < documentDB.pickables.Length; i++)
        {
            if (documentDB.pickables[i].picked)
            {
                Transform slot = documentDB.pickables[i].declared ? slotDocumentsSelected.container : slotDocumentsAvailable.container;

                Instantiate(template, slot).SetValue(documentDB.pickables[i]);
            }
        }

        for (int i = 0; i < alertDB.pickables.Length; i++)
        {
            // Alerts are listed only when solved and when their current product has nf set.
            if (alertDB.pickables[i].solved && alertDB.pickables[i].GetCurrentProduct().nf)
            {
                Transform slot = alertDB.pickables[i].declared ? slotDocumentsSelected.container : slotDocumentsAvailable.container;

                Instantiate(template, slot).SetValue(alertDB.pickables[i]);
            }
        }

        // Sets the submit button state to match the freshly built slots.
        OnChangeSlotHandler();
    }

    /// <summary>
    /// Runs on every Hide, so the placement at that moment becomes the data's state: items left in
    /// the available slot are undeclared and items in the selected slot are declared.
    /// </summary>
    protected override void AnimateHide(TweenCallback done)
    {
        base.AnimateHide(done);

        // The parameterless GetComponentsInChildren skips items on inactive objects.
        UIAccountabilityItem[] availableItems = slotDocumentsAvailable.GetComponentsInChildren<UIAccountabilityItem>();
        UIAccountabilityItem[] selectedItems = slotDocumentsSelected.GetComponentsInChildren<UIAccountabilityItem>();

        foreach (var item in availableItems)
            { item.GetValue().Undeclare(); }

        foreach (var item in selectedItems)
            { item.GetValue().Declare(); }
    }

    private void Start()
    {
        slotDocumentsSelected.onChange.AddListener(OnChangeSlotHandler);

        slotDocumentsAvailable.onChange.AddListener(OnChangeSlotHandler);

        slotDocumentsSelected.onPrepareToChange.AddListener(OnPrepareToChangeSlotHandler);

        slotDocumentsAvailable.onPrepareToChange.AddListener(OnPrepareToChangeSlotHandler);
    }

    private void OnPrepareToChangeSlotHandler()
    {
        submitButton.interactable = false;
    }

    private void OnChangeSlotHandler()
    {
        // Example: with zero selected items the button is disabled; with one or more it is
        // enabled.
        UIAccountabilityItem[] selectedItems = slotDocumentsSelected.GetComponentsInChildren<UIAccountabilityItem>();
        submitButton.interactable = selectedItems.Length > 0;
    }
}
