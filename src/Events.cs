/*
 * Holds the scoring rules for each event: every eventNNN subclass overrides only the specificEvent
 * hooks it needs and adds points through parent.IncreaseScore. Some rules pay at once on each
 * hook. Others keep state across the run and pay once in OnFinish. A few also change settings on
 * parent in Init, after calling base.Init.
 */
using UnityEngine;

public class event002:specificEvent {										// 탱크 - 찻잔(대포) 점수 획득
	public override void OnDodgeDrop() {
		parent.IncreaseScore(1);
	}
	
}

public class event003:specificEvent {										// 팽이 - 찻잔 연속 점수 획득
	public override void OnDodgeStreak() {
		parent.IncreaseScore(1);
	}
	
}

public class event004:specificEvent {										// 3륜 바이크
	/// <summary>
	/// Fractional meters not yet paid out; after each payout it stays below 1.
	/// </summary>
	private float unAddedAmount;
	
	public override void OnMeterTravelled(float amount) {
		unAddedAmount += amount;
		// Pays whole meters and carries the remainder, e.g. 0.6 then 0.7 gives 1.3, which pays 1
		// and keeps 0.3.
		if(unAddedAmount >= 1){
			int floor = Mathf.FloorToInt(unAddedAmount);
			parent.IncreaseScore(floor);
			unAddedAmount -= floor;
		}
	}
	
}

public class event005:specificEvent {										// 덤프트럭
	public override void OnGoldCollected(int amount) {
		parent.IncreaseScore(amount);
	}
	
}

public class event006:specificEvent {										// 까망이
	/// <summary>
	/// Kill count for the run, paid out only in OnFinish.
	/// </summary>
	int accumulatedScore = 0;
	
	public override void OnEnemyKill() {
		accumulatedScore++;
	}
	
	/// <summary>
	/// Kills are paid only at finish; rank 1 doubles them, e.g. 3 kills become 6 points.
	/// </summary>
	public override void OnFinish(Car car, int rank, bool winByKill) {
		if(rank == 1){
			accumulatedScore *= 2;
		}
		
		parent.IncreaseScore(accumulatedScore);
	}
}

public class event007:specificEvent {										// 레인보우
	public override void OnEnemyKill() {
		parent.IncreaseScore(1);
	}
	
	public override void OnReachedGoalLine(Car car) {
		car.Heal(20);
		// Parenting the effect to the car's transform makes it move with the car.
		GameObject effect = EffectManager.ShowEffect(GraphicalEffect.DropBoxHit, car.carTransform.position);
		effect.transform.parent = car.carTransform;
	}
	
}

public class event008:specificEvent {										// 3륜 바이크 빌드
	public override void OnKillStreak() {
		parent.IncreaseScore(1);
	}
	
}

public class event009:specificEvent {										// 스텝카
	/// <summary>
	/// Total meters travelled, paid once at finish.
	/// </summary>
	float accumulatedMeter;
	bool hasKilled = false;

	public override void OnMeterTravelled(float amount) {
		accumulatedMeter += amount;
	}
	
	public override void OnEnemyKill() {
		hasKilled = true;
	}
	
	public override void OnFinish(Car car, int rank, bool winByKill) {
		// Only the local car's finish pays out.
		if(car.IsMine()){
			if(hasKilled){
				// Any kill at all halves the payout, e.g. 300 meters with a kill pays 150.
				accumulatedMeter /= 2;
			}
			parent.IncreaseScore(Mathf.RoundToInt(accumulatedMeter));
		}
	}
	
}

public class event010:specificEvent {										// 캔디카
	/// <summary>
	/// Uses the same fractional carry as event004, and each kill adds a flat 100 on top.
	/// </summary>
	float unAddedAmount;
	
	public override void OnMeterTravelled(float amount) {
		unAddedAmount += amount;
		if(unAddedAmount >= 1){
			int floor = Mathf.FloorToInt(unAddedAmount);
			parent.IncreaseScore(floor);
			unAddedAmount -= floor;
		}
	}
	
	public override void OnEnemyKill() {
		parent.IncreaseScore(100);
	}
	
}

public class event011:specificEvent {										// 럭스

	public override void Init() {
		base.Init();
		
		parent.nitroChanceMultiplier = 2;
	}
	
	/// <summary>
	/// Unlike event012, each nitro use pays at once instead of at finish.
	/// </summary>
	public override void OnNitroUsed() {
		parent.IncreaseScore(1);
	}
	
}

public class event012:specificEvent {										// 닌자
	int accumulatedScore = 0;
	
	public override void Init() {
		base.Init();
		
		parent.nitroChanceMultiplier = 2;
	}
	
	public override void OnNitroUsed() {
		accumulatedScore++;
	}
	
	public override void OnFinish(Car car, int rank, bool winByKill) {
		if(car.IsMine()){
			if(rank == 1){
				accumulatedScore *= 2;
			}
			
			parent.IncreaseScore(accumulatedScore);
			// The reset keeps a later local finish from paying the same nitro uses again.
			accumulatedScore = 0;
		}
	}
}

public class event013:specificEvent {										// 법카
	public override void OnFinish(Car car, int rank, bool winByKill) {
		if(car.IsMine() && rank == 1){
			parent.IncreaseScore(1);
		}
	}
}

public class event014:specificEvent {										// 전투기
	public override void OnFinish(Car car, int rank, bool winByKill) {
		// A first-place finish counts only when winByKill is false.
		if(car.IsMine() && rank == 1 && winByKill == false){
			parent.IncreaseScore(1);
		}
	}
}

public class event015:specificEvent {										// 최후의 마지막 생존자
	public override void OnFinishDeathmatch(int playerRank) {
		// Only a playerRank of 0 scores.
		if(playerRank == 0){
			parent.IncreaseScore(1);
		}
	}
}

public class event016:specificEvent {										// 변신로봇
	public override void Init() {
		base.Init();
		
		parent.requireTransformerAsEnemy = true;
		parent.nonTransformerDamageReducePercent = 50;
	}
	
	public override void OnEnemyKill(int victimNumber, int victimUpgrade) {
		// Victims are matched by the key victimNumber * 100 + victimUpgrade against
		// Common.transformer, e.g. number 7 with upgrade 2 looks up 702.
		if(System.Array.IndexOf(Common.transformer, victimNumber * 100 + victimUpgrade) >= 0){
			parent.IncreaseScore(1);
		}
	}
	
	public override void OnFinish(Car car, int rank, bool winByKill) {
		if(car.IsMine() && rank == 1){
			parent.IncreaseScore(1);
		}
	}
}

public class event017:specificEvent {										// 나사 카
	public override void OnScrewCollected(int amount) {
		parent.IncreaseScore(amount);
	}
}
