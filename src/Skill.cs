// The game's weapon of a car (skill 1-10: carNumber, carNumber + 5 in robot form): the members its callers use; the weapon behaviour comes later.
public class Skill
{
	public int skillNumber;
	private Car owner;

	public SkillForm CurrentForm { get; set; }
	public float ManaCost { get; set; }
	public float Range { get; set; }

	public Skill(int skillNumber, Car owner)
	{
		this.skillNumber = skillNumber;
		this.owner = owner;
	}

	public bool CanBeActivated()
	{
		return false;
	}

	// How much the AI wants to fire now, and in which form (it fires the best score above 0).
	public int AIScore(out SkillForm form)
	{
		form = CurrentForm;
		return 0;
	}

	public void _Update(float deltaTime) {}
	public void OnInvoked() {}
	public void OnCast(int ammoUniqueID) {}
	public void OnHitEffect(Car target, int ammoUniqueID) {}
	public void OnHitEffect(Car target, int ammoUniqueID, BaseAmmunition.TypeAmmo typeAmmo) {}
	public void OnBeBlockedAmmo(Car target, int ammoUniqueID) {}
}
