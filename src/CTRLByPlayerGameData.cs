/*
 * Keeps its GameObject active only when the active flag is set and the player's phase is above 1,
 * rechecking at Start and on every phase change.
 */
using UnityEngine;

public class CTRLByPlayerGameData : MonoBehaviour
{
    [SerializeField]
    PlayerGameData playerGameData;

    [SerializeField]
    bool active;

    void Awake()
    {
        playerGameData.onPhaseChange.AddListener(OnPhaseChanged);
    }

    void Start()
    {
        OnPhaseChanged();
    }

    void OnDestroy()
    {
        playerGameData.onPhaseChange.RemoveListener(OnPhaseChanged);
    }

    void OnPhaseChanged()
    {
        gameObject.SetActive(active && playerGameData.GetPhase() > 1);
    }
}
