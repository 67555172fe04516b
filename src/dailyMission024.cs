/*
 * Adds 1 for each kill reported with SkillForm.Drop and ignores others.
 */
using UnityEngine;

public class dailyMission024 : SpecificDailyMission
{
    public override void OnKillUsingSkillForm(SkillForm skillForm)
    {
        if (skillForm == SkillForm.Drop)
        {
            parent.IncreaseScore(1);
        }
    }
}
