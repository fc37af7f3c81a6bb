using UnityEngine;

public class DialogEvent : MonoBehaviour
{
    public Dialogue DialogueFull;

    private void Awake()
    {
        // Replaces any inspector-assigned Dialogue when the object wakes.
        DialogueFull = new Dialogue();
    }
}
