using UnityEngine;

/// <summary>
/// Asset holding every Alert.
/// </summary>
[CreateAssetMenu(fileName = "AlertDB", menuName = "LT/Data/AlertDB", order = 0)]
public class AlertDB : PickableDB<Alert> {
    /// <summary>
    /// True once any alert has been approved.
    /// </summary>
    public bool isInExecution {
        get {
            for(int i = 0; i < pickables.Length; i++) {
                if(pickables[i].isApproved) {
                    return true;
                }
            }
            return false;
        }
    }

    public Alert GetAlertByID(int id) {
        int index = pickables.IndexOfByAlertID(id);
        return index == -1 ? null : pickables[index];
    }
}
