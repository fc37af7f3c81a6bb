/*
 * Computes a progress value for each of four game phases and hands them to the UIProgressLevel on
 * the same object. After the save manager loads, it subscribes to phase changes, to alert and
 * document events and to the computer screen, and recomputes on each. OnDestroy removes the same
 * listeners. Only phases up to the current one are computed, and the later ones stay zero.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(UIProgressLevel))]
public class UIPhase : MonoBehaviour
{
    [SerializeField] private PlayerGameData playerGameData;
    [SerializeField] private AlertDB alertDB;
    [SerializeField] private DocumentDB documentDB;

    private UIProgressLevel progressView;

    void Start()
    {
        // Removing the handler before adding it keeps it registered only once. If loading has
        // already happened, OnLoad is called directly.
        SaveManager.onLoad -= OnLoad;
        SaveManager.onLoad += OnLoad;

        if (SaveManager.IsLoaded())
        {
            OnLoad();
        }
    }

    void OnDestroy()
    {
        SaveManager.onLoad -= OnLoad;
        playerGameData.onPhaseChange.RemoveListener(OnPhaseChanged);
        for(int i=0; i<alertDB.pickables.Length; i++)
        {
            alertDB.pickables[i].onPicked.RemoveListener(OnPickedAlert);
            alertDB.pickables[i].onSolved.RemoveListener(OnAlertChange);
            alertDB.pickables[i].onDeclareChange.RemoveListener(OnAlertChange);
        }

        for(int i=0; i<documentDB.pickables.Length; i++)
        {
            documentDB.pickables[i].onDeclareChange.RemoveListener(OnAlertChange);
        }

        UIScreenComputer computerScreen = UIScreen.GetScreen<UIScreenComputer>();
        if (computerScreen)
        {
            computerScreen.onChange.RemoveListener(OnComputerChange);
        }
    }

    void OnLoad()
    {
        playerGameData.onPhaseChange.AddListener(OnPhaseChanged);
        for (int i = 0; i < alertDB.pickables.Length; i++)
        {
            alertDB.pickables[i].onPicked.AddListener(OnPickedAlert);
            alertDB.pickables[i].onSolved.AddListener(OnAlertChange);
            alertDB.pickables[i].onDeclareChange.AddListener(OnAlertChange);
        }

        for (int i = 0; i < documentDB.pickables.Length; i++)
        {
            documentDB.pickables[i].onDeclareChange.AddListener(OnAlertChange);
        }

        UIScreenComputer computerScreen = UIScreen.GetScreen<UIScreenComputer>();
        if (computerScreen)
        {
            computerScreen.onChange.AddListener(OnComputerChange);
        }

        UpdatePhaseProgress();
    }

    void OnPhaseChanged()
    {
        UpdatePhaseProgress();
    }

    void OnAlertChange()
    {
        UpdatePhaseProgress();
    }

    void OnPickedAlert(PickableData pickableData)
    {
        UpdatePhaseProgress();
    }

    void OnComputerChange()
    {
        UpdatePhaseProgress();
    }

    void UpdatePhaseProgress()
    {
        float[] phasesProgress = new float[4];

        switch (playerGameData.GetPhase())
        {
            // Each case falls through with goto to the one below it, so phase 4 fills all four
            // entries and phase 2 fills only the first two.
            case 4:
                // Phase 4 counts picked documents and solved alerts whose current product has nf
                // set; the share of those that are declared becomes the value.
                int total = 0;
                int qtd = 0;
                for(int i=0; i<documentDB.Length; i++)
                {
                    if(documentDB.pickables[i].picked)
                    {
                        total++;
                        if (documentDB.pickables[i].declared)
                            qtd++;
                    }
                }

                for(int i=0; i<alertDB.Length; i++)
                {
                    if (alertDB.pickables[i].solved && alertDB.pickables[i].GetCurrentProduct().nf)
                    {
                        total++;
                        if (alertDB.pickables[i].declared)
                            qtd++;
                    }
                }

                // A 0.05 floor keeps some progress visible. For example, 1 declared out of 4 gives
                // 0.25, and none counted gives 0.05.
                phasesProgress[3] = Mathf.Max(0.05f, total == 0 ? 0 : qtd / (float)total);
                goto case 3;
            case 3:
                int qtdApprovedAlerts = 0;
                int qtdSolvedAlerts = 0;
                for (int i = 0; i < alertDB.Length; i++)
                {
                    if (alertDB.pickables[i].isApproved) qtdApprovedAlerts++;
                    if (alertDB.pickables[i].solved) qtdSolvedAlerts++;
                }

                // As in phase 4, no approved alert gives 0.05.
                phasesProgress[2] = Mathf.Max(0.05f, qtdApprovedAlerts == 0 ? 0 : qtdSolvedAlerts / (float)qtdApprovedAlerts);

                goto case 2;
            case 2:
                // Example: 3 of 12 alerts picked gives 0.25.
                phasesProgress[1] = Mathf.Max(0.05f, (float)alertDB.GetNumberOfPicked() / (float)alertDB.Length);
                
                goto case 1;
            case 1:
                UIScreenComputer computerScreen = UIScreen.GetScreen<UIScreenComputer>();
                // Once the player is past phase 1, this entry is full. Otherwise it comes from the
                // computer screen, or is 0 when no screen is found.
                phasesProgress[0] = playerGameData.GetPhase() > 1 ? 1 : ((object)computerScreen == null ? 0 : computerScreen.GetProgress());
                break;
            // Any phase outside 1 to 4 leaves all four values at zero.
            default:
                break;
        }

        if (!progressView)
        {
            progressView = GetComponent<UIProgressLevel>();
        }

        progressView.SetValue(phasesProgress, true);
    }
}
