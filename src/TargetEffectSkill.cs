// Effects a skill can put on a hit car, sent as ints by NetworkControllerManager.OnHitEffectSkill.
public enum TargetEffectSkill
{
	HammerDown = 1
}
