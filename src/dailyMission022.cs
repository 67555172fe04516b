/*
 * Adds 1 to the mission score each time OnDestroyAll fires.
 */
using UnityEngine;

public class dailyMission022 : SpecificDailyMission
{
    public override void OnDestroyAll()
    {
        parent.IncreaseScore(1);
    }
}
