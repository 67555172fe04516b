/*
 * Adds 1 for each kill reported with SkillForm.Homing and ignores other forms.
 */
using UnityEngine;

public class dailyMission025 : SpecificDailyMission
{
    public override void OnKillUsingSkillForm(SkillForm skillForm)
    {
        if (skillForm == SkillForm.Homing)
        {
            parent.IncreaseScore(1);
        }
    }
}
