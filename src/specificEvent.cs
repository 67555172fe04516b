/// <summary>
/// Base for event scoring rules, with every hook an empty virtual so a subclass overrides only what
/// it needs and ignores the rest. parent is the EventScript whose IncreaseScore and settings the
/// subclasses use.
/// </summary>
public class specificEvent {
	public EventScript parent;												// specificEvent를 참조하는 EventScript 오브젝트
	
	public virtual void Init() {}
	
	public virtual void OnKillStreak() {}
	
	public virtual void OnEnemyKill() {}
	
	public virtual void OnEnemyKill(int victimNumber, int victimUpgrade) {}
	
	public virtual void OnDodge() {}
	
	public virtual void OnDodgeDrop() {}
	
	public virtual void OnDodgeStreak() {}
	
	public virtual void OnMeterTravelled(float amount) {}
	
	public virtual void OnGoldCollected(int amount) {}
	
	public virtual void OnScrewCollected(int amount) {}
	
	public virtual void OnNitroUsed() {}
	
	public virtual void OnReachedGoalLine(Car car) {}
	
	public virtual void OnFinish(Car car, int rank, bool winByKill) {}
	
	public virtual void OnFinishDeathmatch(int playerRank) {}
}
