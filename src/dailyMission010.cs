/*
 * Each first-place finish by the player's own car on map 1 adds 1 to the score.
 */
using UnityEngine;

public class dailyMission010 : SpecificDailyMission
{
    public override void OnFinish(Car car, int rank, bool winByKill, float matchTime, int mapIndex)
    {
        if (car.IsMine() && rank == 1 && mapIndex == 1)
        {
            parent.IncreaseScore(1);
        }
    }
}
