/*
 * Adds 1 for each kill reported with SkillForm.Normal and ignores other forms.
 */
using UnityEngine;

public class dailyMission023 : SpecificDailyMission
{
    public override void OnKillUsingSkillForm(SkillForm skillForm)
    {
        if (skillForm == SkillForm.Normal)
        {
            parent.IncreaseScore(1);
        }
    }
}
