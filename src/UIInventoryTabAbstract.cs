/*
 * Base for components that fill themselves from an AlertDB and the player's game data.
 */
using UnityEngine;

public abstract class UIInventoryTabAbstract : MonoBehaviour
{
    public abstract void SetValue (AlertDB alerts, PlayerGameData playerGameData);
}
