using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The weapon of a car. Skill n (1-5) is the weapon of tank family n (1 bear, 2 laser, 3 apocalypse,
/// 4 panza, 5 freeze); n + 5 is the same family's weapon in the transformed form (the GB robot is 6,
/// the helicopter 9), which reloads faster and hits harder. A cast spawns the ammunition of the
/// current form from EffectManager's pools, hands it its shooter, skill, id and damage and registers
/// it in GameModel.NetworkAmmunition; the ammunition reports its hits and blocks back here.
/// </summary>
public class Skill
{
	public int skillNumber;
	private Car owner;

	public SkillForm CurrentForm { get; set; }

	// Mana fills 1 a second and a full gauge is one cast, so the cost is the reload time in seconds.
	static readonly float[] reloadSeconds = { 0f, 10f, 12f, 11f, 12f, 10f, 6f, 12f, 11f, 7f, 10f };
	// Damage of one cast in percent of the tank's attack, by SkillForm (Normal, Homing, Drop, Global).
	static readonly float[] formDamagePercent = { 25f, 40f, 40f, 30f };
	// The ammunition type each form's shots carry (kills are counted by it).
	static readonly BaseAmmunition.TypeAmmo[] formTypes = { BaseAmmunition.TypeAmmo.Normal, BaseAmmunition.TypeAmmo.Homing,
		BaseAmmunition.TypeAmmo.Drop, BaseAmmunition.TypeAmmo.Global, BaseAmmunition.TypeAmmo.Gun };

	// Shots of a cast that leave later (a salvo, a row of bombs, the global cold), counted down in _Update.
	private List<KeyValuePair<float, Action>> pendingShots = new List<KeyValuePair<float, Action>>();
	private List<Car> castTargets = new List<Car>();

	public Skill(int skillNumber, Car owner)
	{
		this.skillNumber = skillNumber;
		this.owner = owner;
	}

	int Family
	{
		get { return skillNumber > 5 ? skillNumber - 5 : skillNumber; }
	}

	bool IsTransformedForm
	{
		get { return skillNumber > 5; }
	}

	/// <summary>
	/// The upgrade screen's weapon reload stat takes its percent off: 30 of it makes a 10 s reload 7 s.
	/// The player's own tanks use the bought stats, the others the base ones (as their health does).
	/// </summary>
	public float ManaCost
	{
		get
		{
			TankStat stat = GameManager.UserTankStats[owner.carNumber, owner.carUpgrade];
			int reduction = owner.IsMine() ? stat.currentCooldownReduction : stat.baseCooldownReduction;
			return reloadSeconds[skillNumber] * (100 - reduction) / 100f;
		}
	}

	// How far a straight shot flies, and how far ahead a target is looked for.
	public float Range
	{
		get { return IsTransformedForm ? 60f : 50f; }
	}

	public bool CanBeActivated()
	{
		return !owner.IsDying && !owner.IsDied && !owner.IsFinished && owner.CanUseSkill() && owner.HasEnoughMana(ManaCost);
	}

	/// <summary>
	/// A car holding modifier forms weighs only those (UseSkill fires a held form anyway); otherwise
	/// the normal shot, which needs a target in front. Drop wants a car behind, homing one ahead,
	/// global pays more the further back the car runs.
	/// </summary>
	public int AIScore(out SkillForm form)
	{
		form = SkillForm.Normal;
		if (owner.SkillFormList.Count == 0)
		{
			return FrontTarget() != null ? 10 : 0;
		}
		int bestScore = 0;
		for (int i = 0; i < owner.SkillFormList.Count; i++)
		{
			SkillForm heldForm = owner.SkillFormList[i];
			int score = 0;
			switch (heldForm)
			{
				case SkillForm.Homing:
					score = AheadTarget() != null ? 20 : 0;
					break;
				case SkillForm.Drop:
					score = BehindTarget() != null ? 25 : 0;
					break;
				case SkillForm.Global:
					score = Enemies().Count > 0 ? 15 + 5 * owner.currentRank : 0;
					break;
			}
			if (score > bestScore)
			{
				bestScore = score;
				form = heldForm;
			}
		}
		return bestScore;
	}

	public void _Update(float deltaTime)
	{
		for (int i = 0; i < pendingShots.Count; i++)
		{
			float countdown = pendingShots[i].Key - deltaTime;
			if (countdown <= 0f)
			{
				Action shot = pendingShots[i].Value;
				pendingShots.RemoveAt(i--);
				if (!owner.IsDying && !owner.IsDied)
				{
					shot();
				}
			}
			else
			{
				pendingShots[i] = new KeyValuePair<float, Action>(countdown, pendingShots[i].Value);
			}
		}
	}

	/// <summary>
	/// Picks the targets of the cast: those a remote cast arrived with, else by form: the car in
	/// front (the locked one for the player), the car ahead in the ranking, every living enemy, or none
	/// for a drop.
	/// </summary>
	public void OnInvoked()
	{
		castTargets.Clear();
		if (owner.PredefinedTargets != null)
		{
			castTargets.AddRange(owner.PredefinedTargets);
			owner.PredefinedTargets = null;
			return;
		}
		Car target = null;
		switch (CurrentForm)
		{
			case SkillForm.Normal:
				target = FrontTarget();
				break;
			case SkillForm.Homing:
				target = AheadTarget();
				break;
			case SkillForm.Global:
				castTargets.AddRange(Enemies());
				break;
		}
		if (target != null)
		{
			castTargets.Add(target);
		}
	}

	/// <summary>
	/// Spawns the cast. Each ammunition takes the next id from ammoUniqueID (ids go up by 10 a cast
	/// online); offline no id is given (0), so the cast takes its ids from GameModel.LastestAmmoID.
	/// </summary>
	public void OnCast(int ammoUniqueID)
	{
		if (ammoUniqueID == 0)
		{
			ammoUniqueID = GameModel.LastestAmmoID;
			GameModel.LastestAmmoID += 10;
		}
		int nextID = ammoUniqueID;
		Car target = castTargets.Count > 0 ? castTargets[0] : null;
		switch (CurrentForm)
		{
			case SkillForm.Normal:
				CastNormal(target, nextID);
				break;
			case SkillForm.Homing:
				if (target != null)
				{
					CastHoming(target, nextID);
				}
				break;
			case SkillForm.Drop:
				CastDrop(nextID);
				break;
			case SkillForm.Global:
				for (int i = 0; i < castTargets.Count; i++)
				{
					CastGlobal(castTargets[i], nextID++);
				}
				break;
		}
	}

	public void OnHitEffect(Car target, int ammoUniqueID)
	{
		BaseAmmunition ammo = GameModel.GetAmmoById(ammoUniqueID);
		BaseAmmunition.TypeAmmo typeAmmo = ammo != null ? ammo.TypeAmmunition : BaseAmmunition.TypeAmmo.Normal;
		// The ice breath is the one weapon whose ammunition leaves the damage to its skill.
		if (ammo is IceBreath)
		{
			owner.OnTargetHit(target, ammo.DamageAmount, typeAmmo);
		}
		ApplyHitAilments(target, ammo, typeAmmo);
	}

	// The laser beams deal no damage of their own.
	public void OnHitEffect(Car target, int ammoUniqueID, BaseAmmunition.TypeAmmo typeAmmo)
	{
		BaseAmmunition ammo = GameModel.GetAmmoById(ammoUniqueID);
		owner.OnTargetHit(target, ammo != null ? ammo.DamageAmount : Damage(SkillForm.Normal), typeAmmo);
		ApplyHitAilments(target, ammo, typeAmmo);
	}

	public void OnBeBlockedAmmo(Car target, int ammoUniqueID)
	{
		if (target == GameModel.PlayerCar)
		{
			GamePresentation.staticScript.AddNotifications("BLOCKED", false, Color.green);
		}
		else if (owner == GameModel.PlayerCar)
		{
			GamePresentation.staticScript.AddNotifications(target.carName + " blocked your shot", false);
		}
	}

	#region casting

	void CastNormal(Car target, int id)
	{
		switch (Family)
		{
			case 1:
				Shoot(Spawn<CannonBall>(GraphicalEffect.CannonBall, owner.GetLocalAmmunitionPos(), id, SkillForm.Normal, 1), target);
				break;
			case 2:
				FireLaser(target, id);
				break;
			case 3:
				// A salvo of four rockets.
				for (int i = 0; i < 4; i++)
				{
					int rocketID = id + i;
					Later(0.15f * i, () => Shoot(Spawn<Rocket>(GraphicalEffect.MiniRocket, owner.GetLocalAmmunitionPos(), rocketID, SkillForm.Normal, 4), target));
				}
				break;
			case 4:
				// Two rockets in the face; the helicopter fires its own.
				GraphicalEffect rocket = IsTransformedForm ? GraphicalEffect.HelicopterRocket : GraphicalEffect.BigRocket;
				for (int i = 0; i < 2; i++)
				{
					int rocketID = id + i;
					Later(0.3f * i, () => Shoot(Spawn<Rocket>(rocket, owner.GetLocalAmmunitionPos(), rocketID, SkillForm.Normal, 2), target));
				}
				break;
			case 5:
				BreatheIce(id);
				break;
		}
	}

	void CastHoming(Car target, int id)
	{
		switch (Family)
		{
			case 1:
				if (!IsTransformedForm)
				{
					JumpingCannonBall ball = Spawn<JumpingCannonBall>(GraphicalEffect.JumpingCannonBall, owner.GetLocalAmmunitionPos(), id, SkillForm.Homing, 1);
					ball.Target = target.carTransform;
					ball.multiTarget = false;
					ball.Init();
				}
				else
				{
					// The robot's shell goes on to the car ahead of its first victim.
					FoundTargetCannonBall shell = Spawn<FoundTargetCannonBall>(GraphicalEffect.JumpingMultyCannonBall, owner.GetLocalAmmunitionPos(), id, SkillForm.Homing, 1);
					Car second = GameModel.RankCars.Contains(target) ? GameModel.GetAheadCar(target) : null;
					shell.Target = target.carTransform;
					shell.multiTarget = second != null && second != owner && second != target;
					shell.secondTarget = shell.multiTarget ? second.carTransform : null;
					shell.FlyHorizontalSpeed = 60f;
					shell.forceFlyUpDuration = 0.5f;
					shell.Init();
				}
				break;
			case 2:
				AimLaserHoming(target, id, SkillForm.Homing);
				break;
			case 3:
				RocketHoming salvo = LaunchRocketHoming(target, id, SkillForm.Homing, false);
				// Three small rockets ride on the big one; they are hung on after its Start has run.
				for (int i = 0; i < 3; i++)
				{
					int smallID = id + 1 + i;
					Later(0.05f, () => {
						if (!salvo.gameObject.activeSelf) return;
						RocketHomingSmall small = Spawn<RocketHomingSmall>(GraphicalEffect.RocketHomingSmall, salvo.transform.position, smallID, SkillForm.Homing, 0);
						salvo.AttachChild(small.transform);
					});
				}
				break;
			case 4:
				LaunchRocketHoming(target, id, SkillForm.Homing, false);
				break;
			case 5:
				RollingSnowball snowball = Spawn<RollingSnowball>(GraphicalEffect.SnowBall, owner.carTransform.position + owner.carTransform.forward * 3f, id, SkillForm.Homing, 1);
				snowball.Target = target.carTransform;
				snowball.Init();
				break;
		}
	}

	void CastDrop(int id)
	{
		Transform carTransform = owner.carTransform;
		Vector3 dropPos = carTransform.position - carTransform.forward * 4f + Vector3.up * 0.5f;
		Vector3 landPos = carTransform.position - carTransform.forward * 10f;
		switch (Family)
		{
			case 1:
				if (!IsTransformedForm)
				{
					Fuses fuses = Spawn<Fuses>(GraphicalEffect.Fuses, dropPos, id, SkillForm.Drop, 0);
					fuses.Init();
					LandMine[] mines = { fuses.landMineLeft, fuses.landMineRight };
					for (int i = 0; i < 2; i++)
					{
						Prepare(mines[i], id + 1 + i, SkillForm.Drop, 2);
						mines[i].Init();
						Throw(mines[i], landPos + carTransform.right * (i == 0 ? -2f : 2f));
					}
				}
				else
				{
					LandMine mine = Spawn<LandMine>(GraphicalEffect.BigLandMine, dropPos, id, SkillForm.Drop, 1);
					mine.Init();
					Throw(mine, landPos);
				}
				break;
			case 2:
				Laser_Drop laserDrop = Spawn<Laser_Drop>(GraphicalEffect.LazeDrop, dropPos, id, SkillForm.Drop, 1);
				laserDrop.Init();
				laserDrop.spawnTarget = SpawnPoint();
				laserDrop.desPost = landPos;
				laserDrop.FireProjectile();
				break;
			case 3:
				if (owner.carUpgrade != 1)
				{
					WeaponsBarrel barrel = Spawn<WeaponsBarrel>(GraphicalEffect.WeaponsBarrel, dropPos, id, SkillForm.Drop, 1);
					barrel.Init();
					barrel.spawnTarget = SpawnPoint();
					barrel.desPost = landPos;
					barrel.FireProjectile();
				}
				else
				{
					// AT 22 lays five rolling bombs instead, each as strong as the barrel.
					for (int i = 0; i < 5; i++)
					{
						int bombID = id + i;
						Later(0.2f * i, () => {
							RollingBomb bomb = Spawn<RollingBomb>(GraphicalEffect.RollingBomb, owner.carTransform.position - owner.carTransform.forward * 4f, bombID, SkillForm.Drop, 1);
							bomb.Init();
						});
					}
				}
				break;
			case 4:
				LandMine bigMine = Spawn<LandMine>(GraphicalEffect.BigLandMine, dropPos, id, SkillForm.Drop, 1);
				bigMine.Init();
				Throw(bigMine, landPos);
				break;
			case 5:
				IceSheet sheet = Spawn<IceSheet>(GraphicalEffect.IceSheet, dropPos, id, SkillForm.Drop, 1);
				sheet.Init();
				sheet.spawnTarget = SpawnPoint();
				sheet.desPost = landPos;
				sheet.FireProjectile();
				break;
		}
	}

	void CastGlobal(Car target, int id)
	{
		switch (Family)
		{
			case 1:
				LaunchGlobalBall(GraphicalEffect.GlobalCannonBall, target, id);
				break;
			case 2:
				AimLaserHoming(target, id, SkillForm.Global);
				break;
			case 3:
				LaunchRocketHoming(target, id, SkillForm.Global, true);
				break;
			case 4:
				if (IsTransformedForm)
				{
					LaunchGlobalBall(GraphicalEffect.GlobalHelicopter, target, id);
				}
				else
				{
					LaunchRocketHoming(target, id, SkillForm.Global, true);
				}
				break;
			case 5:
				// A cold wave: it freezes every car a second after it shows over them, unless blocked.
				GameObject cold = EffectManager.ShowEffect(GraphicalEffect.GlobalCold, target.carTransform.position, 2f);
				cold.transform.parent = target.carTransform;
				Later(1f, () => FreezeByGlobalCold(target));
				break;
		}
	}

	void FireLaser(Car target, int id)
	{
		Laser laser = Spawn<Laser>(GraphicalEffect.Laze, owner.GetLocalAmmunitionPos(), id, SkillForm.Normal, 1);
		// The beam hangs on the turret, which it swings toward its victim.
		laser.transform.parent = owner.turretTransform != null ? owner.turretTransform : owner.carTransform;
		laser.FlyDuration = 0.2f;
		laser.IsRequireTargetObject = target != null;
		if (target != null)
		{
			EffectManager.ShowEffect(GraphicalEffect.LaserSignal, target.carTransform.position, 1f).transform.parent = target.carTransform;
			laser.Target = target.carTransform;
			laser.transform.forward = target.carTransform.position - laser.transform.position;
			laser.Init();
			laser.InitTarget();
		}
		else
		{
			laser.Destination = laser.transform.position + owner.carTransform.forward * Range;
			laser.Init();
		}
	}

	void AimLaserHoming(Car target, int id, SkillForm form)
	{
		LaserHoming laser = Spawn<LaserHoming>(GraphicalEffect.LazeHoming, target.carTransform.position + Vector3.up, id, form, 1);
		laser.isGlobal = form == SkillForm.Global;
		laser.IsRequireTargetObject = true;
		laser.Target = target.carTransform;
		laser.Init();
	}

	RocketHoming LaunchRocketHoming(Car target, int id, SkillForm form, bool isGlobal)
	{
		RocketHoming rocket = Spawn<RocketHoming>(GraphicalEffect.RocketHoming, owner.GetLocalAmmunitionPos() + Vector3.up, id, form, 1);
		rocket.isGlobal = isGlobal;
		rocket.Target = target.carTransform;
		rocket.FlyHorizontalSpeed = 50f;
		rocket.forceFlyUpDuration = 0.5f;
		rocket.Init();
		return rocket;
	}

	void LaunchGlobalBall(GraphicalEffect effect, Car target, int id)
	{
		GlobalCannonBall ball = Spawn<GlobalCannonBall>(effect, owner.GetLocalAmmunitionPos(), id, SkillForm.Global, 1);
		// It rises above the shooter first, then dives onto its victim.
		ball.Destination = owner.carTransform.position + Vector3.up * 15f;
		ball.phase1Target = target.carTransform;
		ball.Init();
	}

	void BreatheIce(int id)
	{
		IceBreath breath = Spawn<IceBreath>(GraphicalEffect.IceBreath, owner.GetLocalAmmunitionPos(), id, SkillForm.Normal, 1);
		breath.transform.parent = owner.carTransform;
		breath.IsRequireTargetObject = false;
		breath.FlyDuration = 1.5f;
		breath.Destination = breath.transform.position + owner.carTransform.forward * 8f;
		breath.Init();
		GameObject fx = EffectManager.ShowEffect(GraphicalEffect.IceBreathFx, breath.transform.position, 1.5f);
		fx.transform.parent = owner.carTransform;
		fx.transform.forward = owner.carTransform.forward;
	}

	// A straight shot: at its target's position when it lands, else Range ahead.
	void Shoot(BaseAmmunition shot, Car target)
	{
		Vector3 aim = target != null ? target.GetPredictedPosition(shot.FlyDuration) : shot.transform.position + owner.carTransform.forward * Range;
		shot.IsRequireTargetObject = false;
		shot.Destination = aim;
		shot.transform.forward = aim - shot.transform.position;
		shot.Init();
	}

	void Throw(LandMine mine, Vector3 landPos)
	{
		mine.spawnTarget = SpawnPoint();
		mine.desPost = landPos;
		mine.FireProjectile();
	}

	Transform SpawnPoint()
	{
		return owner.turretTransform != null ? owner.turretTransform : owner.carTransform;
	}

	void FreezeByGlobalCold(Car target)
	{
		if (target.IsDying || target.IsDied || target.IsDisconnected)
		{
			return;
		}
		target.OnSnowGlobalHit();
		if (target.HasBlockSnowGlobal)
		{
			OnBeBlockedAmmo(target, 0);
			return;
		}
		owner.OnTargetHit(target, Damage(SkillForm.Global), BaseAmmunition.TypeAmmo.Global);
		AddAilment(target, 4, 2f);
	}

	/// <summary>
	/// Takes an ammunition from its pool at pos, facing the shooter's way, and hands it its shooter,
	/// skill, id, type and its share of the cast's damage (sharedBy shots share it; 0 deals none).
	/// </summary>
	T Spawn<T>(GraphicalEffect effect, Vector3 pos, int id, SkillForm form, int sharedBy) where T : BaseAmmunition
	{
		float lifetime = form == SkillForm.Drop ? 60f : (form == SkillForm.Normal ? 5f : 20f);
		GameObject obj = EffectManager.ShowEffect(effect, pos, lifetime);
		obj.transform.forward = owner.carTransform.forward;
		T ammo = obj.GetComponent<T>();
		Prepare(ammo, id, form, sharedBy);
		return ammo;
	}

	void Prepare(BaseAmmunition ammo, int id, SkillForm form, int sharedBy)
	{
		ammo.Shooter = owner;
		ammo.SourceSkill = this;
		ammo.NetworkUniqueID = id;
		ammo.TypeAmmunition = formTypes[(int)form];
		ammo.DamageAmount = sharedBy > 0 ? Mathf.RoundToInt(Damage(form) / sharedBy) : 0;
		// A pooled ammunition keeps what its last flight left: it starts at once, with no target.
		ammo.delay = 0f;
		ammo.Target = null;
		ammo.TargetEnemy = null;
		ammo.Destination = Vector3.zero;
		// Parked ammunition leaves the list, so an id always finds the ammunition flying now.
		GameModel.NetworkAmmunition.RemoveAll(a => a == null || a == ammo || !a.gameObject.activeSelf || a.NetworkUniqueID == id);
		GameModel.NetworkAmmunition.Add(ammo);
	}

	float Damage(SkillForm form)
	{
		TankStat stat = GameManager.UserTankStats[owner.carNumber, owner.carUpgrade];
		float attack = owner.IsMine() ? stat.FinalCurrentAttack : stat.baseAttack;
		return attack * formDamagePercent[Mathf.Min((int)form, 3)] / 100f * (IsTransformedForm ? 1.5f : 1f);
	}

	void Later(float delay, Action shot)
	{
		pendingShots.Add(new KeyValuePair<float, Action>(delay, shot));
	}

	#endregion

	#region hits

	/// <summary>
	/// What a hit does besides its damage, by weapon: the bear's shells stun, the apocalypse and
	/// panza rockets and bombs spin the car or stun it, the laser drop burns, the freeze tank freezes
	/// with its breath and blinds with a small snowball.
	/// </summary>
	void ApplyHitAilments(Car target, BaseAmmunition ammo, BaseAmmunition.TypeAmmo typeAmmo)
	{
		if (target.IsDying || target.IsDied)
		{
			return;
		}
		switch (Family)
		{
			case 1:
				AddAilment(target, (int)AilmentEnum.Stun, typeAmmo == BaseAmmunition.TypeAmmo.Normal ? 1f : 2f);
				if (typeAmmo == BaseAmmunition.TypeAmmo.Drop)
				{
					target.KnockUp(300f);
				}
				break;
			case 2:
				if (typeAmmo == BaseAmmunition.TypeAmmo.Drop)
				{
					Ailment burn = new Ailment((int)AilmentLibrary.AilmentNumber.BURN, owner, typeAmmo);
					burn.EffectDuration = 3.5f;
					AddAilment(target, burn);
				}
				break;
			case 3:
				if (typeAmmo == BaseAmmunition.TypeAmmo.Normal)
				{
					AddAilment(target, (int)AilmentEnum.Stun, 0.5f);
				}
				else
				{
					AddAilment(target, 1, typeAmmo == BaseAmmunition.TypeAmmo.Drop ? 1.5f : 2f);
				}
				break;
			case 4:
				AddAilment(target, (int)AilmentEnum.Stun, typeAmmo == BaseAmmunition.TypeAmmo.Normal ? 1.5f : 2f);
				if ((IsTransformedForm && typeAmmo == BaseAmmunition.TypeAmmo.Normal) || typeAmmo == BaseAmmunition.TypeAmmo.Drop)
				{
					// The helicopter's rockets and the big mine throw the car into the air.
					target.KnockUp(500f);
				}
				break;
			case 5:
				if (ammo is RollingSnowball)
				{
					AddAilment(target, 13, 5f);
				}
				else
				{
					AddAilment(target, 4, 1.5f);
				}
				break;
		}
	}

	void AddAilment(Car target, int number, float duration)
	{
		Ailment ailment = new Ailment(number, owner);
		ailment.EffectDuration = duration;
		AddAilment(target, ailment);
	}

	// A car that ignores freeze, stun and lost control (LZ 55) takes none of those.
	void AddAilment(Car target, Ailment ailment)
	{
		if (target.HasBlockNegativeEffect && (ailment.IsNegativeAilment() || ailment.ailmentNumber == 4))
		{
			return;
		}
		target.AddAilment(ailment);
	}

	#endregion

	#region targets

	List<Car> Enemies()
	{
		List<Car> enemies = new List<Car>();
		for (int i = 0; i < GameModel.AllCars.Count; i++)
		{
			Car car = GameModel.AllCars[i];
			if (car != null && car != owner && !car.IsDying && !car.IsDied && !car.IsDisconnected && !car.IsFinished)
			{
				enemies.Add(car);
			}
		}
		return enemies;
	}

	// The player's locked car, else the nearest enemy within Range and 30 degrees of the nose.
	Car FrontTarget()
	{
		if (owner == GameModel.PlayerCar)
		{
			Car locked = GameModel.findLockingCar(owner);
			if (locked != null && !locked.IsDying && !locked.IsDied)
			{
				return locked;
			}
		}
		return Nearest(car => Vector3.Angle(owner.carTransform.forward, car.carTransform.position - owner.carTransform.position) < 30f, Range);
	}

	// The car a place ahead in the ranking; the leader's homing goes to the last car.
	Car AheadTarget()
	{
		List<Car> enemies = Enemies();
		if (GameModel.RankCars.Contains(owner) && enemies.Count > 0 && !owner.IsDying && !owner.IsDied && !owner.IsDisconnected)
		{
			Car ahead = GameModel.GetAheadCar(owner);
			if (enemies.Contains(ahead))
			{
				return ahead;
			}
		}
		return enemies.Count > 0 ? enemies[0] : null;
	}

	Car BehindTarget()
	{
		return Nearest(car => Vector3.Angle(owner.carTransform.forward, car.carTransform.position - owner.carTransform.position) > 120f, Range);
	}

	Car Nearest(Predicate<Car> where, float range)
	{
		Car nearest = null;
		float nearestSqr = range * range;
		List<Car> enemies = Enemies();
		for (int i = 0; i < enemies.Count; i++)
		{
			float sqr = (enemies[i].carTransform.position - owner.carTransform.position).sqrMagnitude;
			if (sqr <= nearestSqr && where(enemies[i]))
			{
				nearest = enemies[i];
				nearestSqr = sqr;
			}
		}
		return nearest;
	}

	#endregion
}
