/*
 * Adds 1 for each kill reported with SkillForm.MachineGun and ignores other forms.
 */
using UnityEngine;

public class dailyMission027 : SpecificDailyMission
{
    public override void OnKillUsingSkillForm(SkillForm skillForm)
    {
        if (skillForm == SkillForm.MachineGun)
        {
            parent.IncreaseScore(1);
        }
    }
}
