using UnityEngine;

public class StarPickup : Pickable<Star> {
    [SerializeField]
    PlayerGameData playerGameData;

    protected override void OnLoad() {
        base.OnLoad();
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
        // Shown once the player's phase reaches the star's phase. A missing game-data reference
        // skips the gate; a missing data hides it.
        bool activated = !data || !playerGameData || playerGameData.GetPhase() >= data.phase;
        gameObject.SetActive(activated && data && !data.picked);
    }
}
