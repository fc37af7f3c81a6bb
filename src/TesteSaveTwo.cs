/*
 * Test ISaveSystem for a Door. Save packs the flag, the transform's current position as height,
 * and the UI input text; Load copies the saved Door fields back into the public fields.
 */
using UnityEngine;
using System;

public class TesteSaveTwo : ISaveSystem<TesteSaveTwo.Door>
{
    [Serializable]
    public struct Door
    {
        public bool isClosed;
        public Vector3 height;
        public string textToSave;
    }

    public SaveUITeste uiRef;
    public bool isClosed;
    public Vector3 height;
    public string text;

    public override void Load(object parametro)
    {
        Door door = (Door)parametro;
        
        isClosed = door.isClosed;
        height = door.height;
        text = door.textToSave;
    }

    public override object Save()
    {
        // height takes the transform's position, not the height field.
        return new Door{ isClosed = isClosed, height = this.transform.position, textToSave = uiRef.textTosend.text};
    }
}
