/*
 * Adds 1 to the mission score on each peaceful win.
 */
using UnityEngine;

public class dailyMission021 : SpecificDailyMission
{
    public override void OnPeacefulWin()
    {
        parent.IncreaseScore(1);
    }
}
