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
        // Alert pickups appear only from phase 2 on. A missing data or game-data reference skips
        // the phase gate, but the picked and activated flags still hide it.
        bool activated = !data || !playerGameData || playerGameData.GetPhase() >= 2;
        gameObject.SetActive(activated && !data.picked && data.activated);
    }
}
