/*
 * A first place by the player on map 2 within GetGoal's time adds the goal, truncated to int.
 */
using UnityEngine;

public class dailyMission004 : SpecificDailyMission
{
    public override void OnFinish(Car car, int rank, bool winByKill, float matchTime, int mapIndex)
    {
        if (car.IsMine() && rank == 1 && mapIndex == 2 && matchTime <= parent.GetGoal())
        {
            parent.IncreaseScore((int)parent.GetGoal());
        }
    }
}
