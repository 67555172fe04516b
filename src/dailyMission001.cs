/*
 * Turns fractional distance into whole score points and carries the remainder: 0.4 then 0.7 adds 1
 * and keeps 0.1.
 */
using UnityEngine;

public class dailyMission001 : SpecificDailyMission
{
    private float unAddedAmount;

    public override void OnMeterTravelled(float amount)
    {
        unAddedAmount += amount;
        if (unAddedAmount >= 1)
        {
            int realValue = Mathf.FloorToInt(unAddedAmount);
            parent.IncreaseScore(realValue);
            unAddedAmount -= realValue;
        }
    }
}
