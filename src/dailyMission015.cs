/*
 * Adds 1 for each deathmatch finish reported with playerRank equal to 0.
 */
using UnityEngine;

public class dailyMission015 : SpecificDailyMission {

    public override void OnFinishDeathmatch(int playerRank)
    {
        if (playerRank == 0)
        {
            parent.IncreaseScore(1);
        }
    }
}
