/*
 * Adds 5 to the mission score for each Grand Prix perfect win.
 */
using UnityEngine;

public class dailyMission008 : SpecificDailyMission
{
    public override void OnGrandPrixPerfectWin()
    {
        parent.IncreaseScore(5);
    }
}
