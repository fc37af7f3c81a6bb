/*
 * Refreshes the ranking's player list each time this screen is prepared.
 */
using UnityEngine;

public class UIScreenRanking : UIScreen
{
    [SerializeField] UIRanking ranking;

    protected override void Prepare()
    {
        base.Prepare();

        ranking.ShowPlayers();
    }
}
