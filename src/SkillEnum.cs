// Skill numbers (Car learns carNumber and carNumber + 5); Death is the laser tank's skill, whose normal shot is not sent by UseSkillCar.
public enum SkillEnum
{
	Death = 2
}
