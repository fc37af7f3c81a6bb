using UnityEngine;

public class DialogEvent : MonoBehaviour
{
    public Dialogue DialogueFull;

    private void Awake()
    {
        // Creates an empty Dialogue only when none is assigned in the inspector.
        if (DialogueFull == null)
            DialogueFull = ScriptableObject.CreateInstance<Dialogue>();
    }
}
