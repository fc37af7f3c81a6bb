using UnityEngine;

public class AlertPickup : Pickable<Alert> {
    [SerializeField]
    PlayerGameData playerGameData;

    protected override void OnLoad() {
        base.OnLoad();
        if(!this) return;
        CheckPlayerPhase();

        if(playerGameData) {
            playerGameData.onPhaseChange.RemoveListener(CheckPlayerPhase);
            playerGameData.onPhaseChange.AddListener(CheckPlayerPhase);
        }
    }

    protected override void OnDestroy() {
        base.OnDestroy();
        if(playerGameData) {
            playerGameData.onPhaseChange.RemoveListener(CheckPlayerPhase);
        }
    }

    void CheckPlayerPhase() {
        // Alert pickups appear only from phase 2 on. A missing game-data reference skips the phase
        // gate; a missing data, the picked and the activated flags hide it.
        bool phaseReached = !data || !playerGameData || playerGameData.GetPhase() >= 2;
        gameObject.SetActive(phaseReached && data && !data.picked && data.activated);
    }
}
