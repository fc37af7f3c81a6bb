/*
 * Shows or hides its GameObject to match alertDB.isInExecution once saved data is loaded,
 * subscribing to SaveManager.onLoad and applying at once if loading already finished.
 */
using UnityEngine;

public class CTRLActivateIfApproved : MonoBehaviour
{
    [SerializeField]
    AlertDB alertDB;

    void OnEnable()
    { }

    void Start()
    {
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
    }

    void OnLoad()
    {
        gameObject.SetActive(alertDB.isInExecution);
    }
}
