/*
 * Once save data is loaded, spawns a female or male player prefab at this transform's position,
 * rotation and parent, then sends it two units forward.
 */
using UnityEngine;

public class PlayerSpawn : MonoBehaviour
{
    [SerializeField] MovePlayer playerFemale = default;
    [SerializeField] MovePlayer playerMale = default;

    void OnEnable()
    {
        // Spawns immediately if data is already loaded, and again on every later onLoad.
        if (SaveManager.IsLoaded()) OnLoad();

        SaveManager.onLoad -= OnLoad;
        SaveManager.onLoad += OnLoad;
    }

    void OnDestroy()
    {
        SaveManager.onLoad -= OnLoad;
    }

    void OnLoad()
    {
        MovePlayer clone;

        // Any genre other than "Feminino", including having no current player, spawns the male
        // prefab.
        if (PlayerManager.GetCurrentPlayer() != null &&
            PlayerManager.GetCurrentPlayer().genre == "Feminino")
        {
             clone = Instantiate(playerFemale, transform.position,
                                transform.rotation, transform.parent);
        }
        else
        {
            clone = Instantiate(playerMale, transform.position,
                            transform.rotation, transform.parent);
        }

        clone.MoveTo(transform.position + (transform.forward * 2));
    }
}
