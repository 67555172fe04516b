/*
 * Adds 1 when the player wins a race with car number 4. It also adds 1 for any deathmatch finish
 * while the player's car is number 4, whatever the rank.
 */
using UnityEngine;

public class dailyMission019 : SpecificDailyMission
{
    private int carNumber = 4;

    public override void OnFinish(Car car, int rank, bool winByKill, float matchTime, int mapIndex)
    {
        if (car.IsMine() && rank == 1 && car.carNumber == carNumber)
        {
            parent.IncreaseScore(1);
        }
    }

    public override void OnFinishDeathmatch(int playerRank)
    {
        if (GameModel.PlayerCar.carNumber == carNumber)
        {
            parent.IncreaseScore(1);
        }
    }
}
