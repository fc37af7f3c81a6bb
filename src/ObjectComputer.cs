/*
 * Shows the computer only while the player phase is below 2; the phase listener lives on the data
 * asset, so it can reactivate this object.
 */
using UnityEngine;

public class ObjectComputer : MonoBehaviour {
    [SerializeField]
    UIScreenComputer computer;
    [SerializeField]
    PlayerGameData playerGameData;

    public void OpenComputer() {
        computer.Show();
    }

    void Start() {
        SetupByPhase();
        playerGameData.onPhaseChange.AddListener(OnPhaseChanged);
    }

    void OnPhaseChanged() {
        SetupByPhase();
    }

    void SetupByPhase() {
        gameObject.SetActive(playerGameData.GetPhase() < 2);
    }
}
