using UnityEngine;
using System;
/// <summary>
/// Instance Controller
/// Use reset state in unlock in DocumentDB (Unlocked values need keep in memory by PlayerData)
/// </summary>
[Serializable]
public class Document : DeclaredData {
    public string title;
    public Sprite sprite;
    public UIDocumentView documentView;
    public int[] assigns;

    public int version = 1;
    public int pickedVersion;

    public override void Pickup () {
        pickedVersion = version;
        base.Pickup();
    }

    public void NewVersion() {
        version++;
    }

    public override string GetDeclaredTitle () {
        return title;
    }

    /// <summary>
    /// Also clears assigns and restarts versions at 1, unpicked.
    /// </summary>
    public override void ResetStates () {
        base.ResetStates ();
        assigns = new int[0];
        pickedVersion = 0;
        version = 1;
    }
}
