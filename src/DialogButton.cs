/*
 * Exposes a GetNextSentence method that does nothing when called.
 */
using UnityEngine;

public class DialogButton : MonoBehaviour
{
    public void GetNextSentence()
    {
    }
}
