/*
 * Test ISaveSystem for a PlayerStruct. Save fills the struct with fixed values and returns it
 * boxed. Load casts the object back, applies its position and rotation to the transform, and keeps
 * the name and flag in private fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class TesteSaveSystem : ISaveSystem<TesteSaveSystem.PlayerStruct>
{

    [System.Serializable]
    public struct PlayerStruct
    {
        public string name;
        public Vector3 position;
        public Vector3 rotation;
        public bool anything;
    }

    [TextArea(2, 5)] public string TextOJsonExample;
    public PlayerStruct playerTeste;

    bool loadedAnything;
    string loadedName;
    
    public override void Load(object parametro)
    {
        PlayerStruct saved = (PlayerStruct)parametro;

        transform.position = saved.position;
        // rotation holds Euler angles in degrees, so it is turned back into a Quaternion here.
        transform.rotation = Quaternion.Euler(saved.rotation); 
        loadedAnything = saved.anything;
        loadedName = saved.name;
    }

    public override object Save()
    {
        playerTeste.name = "ANyName";
        playerTeste.position = new Vector3(1.4f, 2.2f, 3.6f);
        playerTeste.rotation = new Vector3(1.4f, 2.2f, 3.6f);
        playerTeste.anything = true;
        return playerTeste;
    }
}
