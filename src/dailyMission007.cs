/*
 * A first place by the player on map 5 within GetGoal's time adds the goal, truncated to int.
 */
using UnityEngine;

public class dailyMission007 : SpecificDailyMission
{
    public override void OnFinish(Car car, int rank, bool winByKill, float matchTime, int mapIndex)
    {
        if (car.IsMine() && rank == 1 && mapIndex == 5 && matchTime <= parent.GetGoal())
        {
            parent.IncreaseScore((int)parent.GetGoal());
        }
    }
}
