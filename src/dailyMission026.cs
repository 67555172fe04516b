/*
 * Adds 1 for each kill reported with SkillForm.Global and ignores other forms.
 */
using UnityEngine;

public class dailyMission026 : SpecificDailyMission
{
    public override void OnKillUsingSkillForm(SkillForm skillForm)
    {
        if (skillForm == SkillForm.Global)
        {
            parent.IncreaseScore(1);
        }
    }
}
