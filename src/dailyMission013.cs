/*
 * Each first-place finish by the player's own car on map 4 adds 1 to the score.
 */
using UnityEngine;

public class dailyMission013 : SpecificDailyMission
{
    public override void OnFinish(Car car, int rank, bool winByKill, float matchTime, int mapIndex)
    {
        if (car.IsMine() && rank == 1 && mapIndex == 4)
        {
            parent.IncreaseScore(1);
        }
    }
}
