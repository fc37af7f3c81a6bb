using System;
using UnityEngine;

/// <summary>
/// What one DialogueSentence says. A sentence with an item hands it to the player instead of being
/// shown.
/// </summary>
[Serializable]
public class DialogueSentenceData
{
    public string name;
    [TextArea] public string Text;
    public PickableData item;
}
