// The weapon system: races started from the showroom's Play as the race tests do, the fire button
// clicked on the HUD, the AI left to its own checks. No physics runs: a shot reaching a car is the
// OnTriggerEnter call the physics engine would make with the car's collider. The gauge is filled with
// RestoreMana, as the tutorial fills it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SkillTests
{
	// Map index 3 (scene 4) on Easy with the player's tank; the race is on once this returns.
	static void StartRace(int tank, int upgrade, bool deathmatch = false)
	{
		Game.Fresh();
		PlayerPrefs.SetInt("hasPlayedNewTutorial", 1);
		Game.Boot();
		EngineHost.RunFrames(2);
		GameManager.StaticSript.CreateNewProfile("alice");
		GameManager.CurrentMapIndex = 3;
		GameManager.IsDeathMap = deathmatch;
		GameManager.LoadScene(Common.sceneShowroom);
		EngineHost.RunFrames(5);
		ShowRoomManager.selectedTankIndex = tank - 1;
		ShowRoomManager.selectedTankUpgradeNumber = upgrade;
		GameObject.Find("NextButton").SendMessage("OnClick", SendMessageOptions.RequireReceiver);
		Game.RunUntil(() => GameModel.IsGameStarted, 500);
	}

	// The car stands some way ahead of another, facing the same way.
	static void Ahead(Car car, Car of, float distance)
	{
		car.transform.position = of.transform.position + of.transform.forward * distance;
		car.transform.rotation = of.transform.rotation;
	}

	static void ClickAt(Rect r)
	{
		EngineHost.Click(r.center.x, r.center.y);
		EngineHost.RunFrames(2);
	}

	static void Fire(Car player)
	{
		player.RestoreMana(100f);
		EngineHost.Step();
		ClickAt(GamePresentation.UseMainSkillRect);
	}

	static List<BaseAmmunition> Shots(Car shooter)
	{
		return GameModel.NetworkAmmunition.Where(a => a.Shooter == shooter && a.gameObject.activeSelf).ToList();
	}

	// The physics engine's call when the shot's collider meets the car's.
	static void Hit(BaseAmmunition shot, Car car)
	{
		shot.OnTriggerEnter(car.GetComponent<Collider>());
	}

	static bool Shown(string text)
	{
		return EngineHost.GuiRecord.Any(e => e.Text != null && e.Text.Contains(text));
	}

	[Fact]
	public void TheFireButtonCastsTheCurrentFormAndItsHitDamagesUnlessAShieldBlocks()
	{
		StartRace(3, 2);                                                   // AT 33, with the all mighty shield
		Car player = GameModel.PlayerCar, victim = GameModel.LivingAICars[0];
		Ahead(victim, player, 20f);
		Fire(player);
		Assert.True(player.CurrentMana < 1f);                              // a full gauge is one cast
		BaseAmmunition rocket = Shots(player).Single();                    // the salvo's first rocket
		Assert.IsType<Rocket>(rocket);
		Assert.Equal(BaseAmmunition.TypeAmmo.Normal, rocket.TypeAmmunition);
		float far = Vector3.Distance(rocket.transform.position, victim.transform.position);
		EngineHost.RunFrames(5);
		Assert.True(Vector3.Distance(rocket.transform.position, victim.transform.position) < far);
		float health = victim.CurrentHealth;
		Hit(rocket, victim);
		Assert.True(victim.CurrentHealth < health);
		Assert.True(victim.ContainsAilment(AilmentEnum.Stun));
		HashSet<int> salvo = new HashSet<int>();
		for (int i = 0; i < 30; i++, EngineHost.Step()) salvo.UnionWith(Shots(player).Select(a => a.NetworkUniqueID));
		Assert.Equal(3, salvo.Count);                                      // the salvo's three others

		// A held form is what the next cast fires.
		player.GainItem(ModifierBoxType.homing, null);
		Assert.Equal(SkillForm.Homing, player.CurrentSkillForm);
		Fire(player);
		RocketHoming homing = Shots(player).OfType<RocketHoming>().Single();
		Assert.Equal(BaseAmmunition.TypeAmmo.Homing, homing.TypeAmmunition);
		Assert.Equal(GameModel.GetAheadCar(player), homing.TargetEnemy);
		Assert.Equal(SkillForm.Normal, player.CurrentSkillForm);           // the form is used up
		player.GainItem(ModifierBoxType._global, null);
		Fire(player);
		List<RocketHoming> global = Shots(player).OfType<RocketHoming>().Where(r => r.isGlobal).ToList();
		Assert.Equal(GameModel.LivingAICars.OrderBy(c => c.name), global.Select(r => r.TargetEnemy).OrderBy(c => c.name));
		player.GainItem(ModifierBoxType.drop, null);
		Fire(player);
		Assert.Single(Shots(player).OfType<WeaponsBarrel>());

		// An AI's shot at the player: the shield takes it.
		Car shooter = GameModel.LivingAICars[1];
		Ahead(player, shooter, 15f);
		shooter.RestoreMana(100f);
		shooter.UseSkill(shooter.CurrentSkill);
		EngineHost.RunFrames(2);
		health = player.CurrentHealth;
		Hit(Shots(shooter).First(), player);
		EngineHost.Step();
		Assert.Equal(health, player.CurrentHealth);
		Assert.True(Shown("BLOCKED"));
	}

	// A car drives into the object: it is put there and gets the trigger callback.
	static void Enter(Car car, GameObject thing)
	{
		car.transform.position = thing.transform.position;
		car.gameObject.SendMessage("OnTriggerEnter", thing.GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
		EngineHost.Step();
	}

	// The shots flying now that the car's gun or a trap box put out (the casts register theirs).
	static IEnumerable<T> Live<T>() where T : BaseAmmunition
	{
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>();
	}

	static void ClickTexture(string texture)
	{
		ClickAt(EngineHost.GuiRecord.Last(e => e.Texture == texture).Rect);
	}

	[Fact]
	public void BoxesGiveWhatTheyHoldAndTheSlotsPickTheForm()
	{
		StartRace(1, 0);
		Car player = GameModel.PlayerCar, other = GameModel.LivingAICars[0];
		ModifierBox[] boxes = UnityEngine.Object.FindObjectsOfType(typeof(ModifierBox)).Cast<ModifierBox>().ToArray();
		player.GainItem(ModifierBoxType.homing, null);                     // what a homing and a drop box give
		player.GainItem(ModifierBoxType.drop, null);
		Assert.Equal(new[] { SkillForm.Homing, SkillForm.Drop }, player.SkillFormList);
		Assert.Equal(SkillForm.Homing, player.CurrentSkillForm);           // the first one held
		EngineHost.Step();
		ClickTexture("Textures/drop_modifier");                            // the drop slot
		Assert.Equal(SkillForm.Drop, player.GetCurrentSkillForm());
		Fire(player);
		Assert.Single(Shots(player).OfType<Fuses>());
		Assert.Equal(new[] { SkillForm.Homing }, player.SkillFormList);

		// A fake box springs its trap on the car: a rocket at it, or its controls reversed.
		boxes[0].SetBoxType(ModifierBoxType.fake);
		Enter(player, boxes[0].gameObject);
		EngineHost.RunFrames(10);
		Assert.True(player.ailmentList.Any(a => a.ailmentNumber == 8) || Live<RocketTrap>().Any(r => r.TargetEnemy == player));
		Assert.False(boxes[0].gameObject.activeSelf);

		// A nitro box fills the nitro; its button boosts.
		boxes[1].SetBoxType(ModifierBoxType.nitro);
		Enter(player, boxes[1].gameObject);
		Assert.Equal(1, player.NitroNo);
		ClickTexture("Textures/nitro_modifier");
		Assert.True(player.ContainsAilment(AilmentEnum.Speed));

		// A gun box brings out the machine gun: its rounds slow the car they meet.
		player.GainItem(ModifierBoxType.gun, null);
		Func<AmmoGun> round = () => Live<AmmoGun>().FirstOrDefault(a => a.Shooter == player);
		Game.RunUntil(() => round() != null, 100);
		Ahead(other, player, 5f);
		Hit(round(), other);
		Assert.True(other.ContainsAilment(AilmentEnum.Slow));

		// A random box turns into nitro, a trap or a form drawn by lot.
		int forms = player.SkillFormList.Count;
		Enter(player, boxes[2].gameObject);
		EngineHost.RunFrames(150);                                         // the lot rolls through the forms
		if (boxes[2].type == ModifierBoxType.nitro) Assert.Equal(1, player.NitroNo);
		else if (boxes[2].type == ModifierBoxType.random) Assert.Equal(forms + 1, player.SkillFormList.Count);
		else Assert.Equal(ModifierBoxType.fake, boxes[2].type);
	}

	[Fact]
	public void AnAICarFiresWhenItsScoreIsAboveZeroAndWithThatForm()
	{
		StartRace(1, 0);
		Car ai = GameModel.LivingAICars[0];
		ai.transform.position = Vector3.zero;                              // the loop's middle: nobody in range
		ai.RestoreMana(100f);
		SkillForm form;
		Assert.Equal(0, ai.CurrentSkill.AIScore(out form));
		EngineHost.RunFrames(300);                                         // past its first check, at 5 s
		Assert.Empty(Shots(ai));
		ai.SkillFormList.Add(SkillForm.Homing);
		Assert.True(ai.CurrentSkill.AIScore(out form) > 0);
		Assert.Equal(SkillForm.Homing, form);
		Game.RunUntil(() => Shots(ai).Any(), 40);
		Assert.All(Shots(ai), shot => Assert.Equal(BaseAmmunition.TypeAmmo.Homing, shot.TypeAmmunition));
		Assert.Empty(ai.SkillFormList);
		Assert.True(ai.CurrentMana < 1f);
	}

	// One more car on the grid, as the deathmatch fills in tanks.
	static Car Join(int tank, int upgrade, int side)
	{
		Transform start = TrackManager.StartPoints[0];
		GameModel.CreateTank(side, tank, upgrade, start.position + side * Vector3.up, start.forward);
		EngineHost.Step();
		return UnityEngine.Object.FindObjectsOfType(typeof(Car)).Cast<Car>().Single(c => c.ownerSide == side);
	}

	// A nitro box taken, then fired.
	static void Nitro(Car car)
	{
		car.GainItem(ModifierBoxType.nitro, null);
		car.LaunchNitro();
	}

	static T Gadget<T>(Car car) where T : TankGadgetBase
	{
		return Assert.IsType<T>(car.allTankGadgets.Single());
	}

	[Fact]
	public void EachGadgetComesWithItsCarAndActsOnItsEventsAndTheTransformersChangeForm()
	{
		StartRace(1, 0);
		bool blocked;
		Car c = Join(1, 1, 5);                                             // GB 36: nitro flames
		Nitro(c);
		Assert.True(Gadget<Tank0101Gadget>(c).nitroTransforms[0].GetChild(0).gameObject.activeSelf);
		c = Join(1, 2, 6);                                                 // GB 66: global shield, nitro flight
		c.OnGlobalHit(out blocked);
		Assert.True(blocked && c.HasBlockGlobalAbility);
		Nitro(c);
		Assert.True(c.ailmentList.Any(a => a.ailmentNumber == 10) && Gadget<Tank0102Gadget>(c) != null);
		Assert.True(Gadget<Tank0103Gadget>(Join(1, 3, 7)).HaveBlockDropAmmo());   // GB 86: drops become modifiers
		c = Join(1, 4, 8);                                                 // GB 96: the flamethrower
		c.LaunchGun();
		Assert.True(Gadget<Tank0104Gadget>(c).gunTransform.gameObject.activeSelf);
		c = Join(2, 1, 9);                                                 // LZ 35: the back shield
		c.OnAssBackHit();
		Assert.True(c.HasBlockAssBack && Gadget<Tank0201Gadget>(c) != null);
		Assert.True(Join(2, 2, 10).HasBlockNegativeEffect);                // LZ 55
		c = Join(2, 3, 11);                                                // LZ 75: snowball block
		c.OnSnowBallHit();
		Assert.True(c.HasBlockSnowBall && Gadget<Tank0203Gadget>(c) != null);
		Car saw = Join(2, 4, 12);                                          // LZ 95: the head saw
		c = Join(3, 1, 13);                                                // AT 22: three nitro flames
		Nitro(c);
		Assert.True(Gadget<Tank0301Gadget>(c).nitroTransforms[2].GetChild(0).gameObject.activeSelf);
		Join(3, 2, 14).OnAnythingHit(out blocked);                         // AT 33: ready at once
		Assert.True(blocked);
		Car slowShield = Join(3, 3, 15);                                   // AT 55: its shield comes at 45 s
		Car shovel = Join(4, 1, 16);                                       // AP 3: no drop block before 40 s
		Assert.False(Gadget<Tank0401Gadget>(shovel).HaveBlockDropAmmo());
		Car twinSaw = Join(4, 2, 17);                                      // AP 5: the double saw
		c = Join(4, 3, 18);                                                // AP 7: nitro flight
		Nitro(c);
		Assert.True(c.ailmentList.Any(a => a.ailmentNumber == 10) && Gadget<Tank0403Gadget>(c) != null);
		Join(5, 1, 19).OnGlobalHit(out blocked);                           // FT 4: global shield
		Assert.True(blocked);
		c = Join(5, 2, 20);                                                // FT 6: rocket shield
		c.OnRocketsHit();
		Assert.True(c.HasBlockRockets && Gadget<Tank0502Gadget>(c) != null);

		// The transforming tanks turn robot (helicopter) once their energy is full, and fire that form's skill.
		Car gb = Join(5, 3, 21), heli = Join(5, 4, 22);
		gb.maxTransformEnergy = heli.maxTransformEnergy = 0.2f;
		Game.RunUntil(() => gb.currentCarForm == CarFormEnum.Robot && heli.currentCarForm == CarFormEnum.Robot, 30);
		Assert.Equal(6, gb.CurrentSkill.skillNumber);
		Assert.Equal(9, heli.CurrentSkill.skillNumber);

		// After the cooldowns (a coarse clock gets there in fewer frames) the saws cut and the shovel blocks.
		float step = EngineHost.FrameTime;
		try { EngineHost.FrameTime = 1f; EngineHost.RunFrames(62); }
		finally { EngineHost.FrameTime = step; }
		Assert.True(Gadget<Tank0401Gadget>(shovel).HaveBlockDropAmmo());
		slowShield.OnAnythingHit(out blocked);
		Assert.True(blocked && Gadget<Tank0303Gadget>(slowShield) != null);
		Car[] victims = GameModel.LivingAICars.Take(2).ToArray(), cutters = { saw, twinSaw };
		for (int i = 0; i < 2; i++)
		{
			float health = victims[i].CurrentHealth;
			cutters[i].allTankGadgets[0].gameObject.SendMessage("OnTriggerEnter", victims[i].GetComponent<Collider>(), SendMessageOptions.RequireReceiver);
			EngineHost.RunFrames(30);
			Assert.True(victims[i].CurrentHealth <= health - victims[i].MaxHealth / 2f);   // the head saw takes all, the twin half
		}
	}

	// A car casts a form it was handed, as its controller would.
	static void Cast(Car car, ModifierBoxType form)
	{
		car.GainItem(form, null);
		car.RestoreMana(100f);
		car.UseSkill(car.CurrentSkill);
	}

	[Fact]
	public void DodgesByButtonOrSwipeSucceedOrFailAsTheCarDecidesAndAreCounted()
	{
		StartRace(2, 0);
		Car player = GameModel.PlayerCar, shooter = Join(1, 0, 5);
		int map = GameManager.CurrentMapID;
		Cast(shooter, ModifierBoxType._global);                            // a ball dives at every car, the player too
		Game.RunUntil(() => GamePresentation.HaveDrawDodgeButton, 100);
		Assert.Equal(0f, GamePresentation.AngleDir);                       // it comes from straight above: no side is right
		EngineHost.Swipe(300f, 300f, 500f, 300f, 5);                       // so a first swipe fails
		EngineHost.RunFrames(6);
		Assert.True(Shown("Dodge Fail"));
		Assert.Equal(0, GameManager.NumberOfMapDodgeSuccess[map]);
		Game.RunUntil(() => !GamePresentation.HaveDrawDodgeButton, 100);

		Cast(shooter, ModifierBoxType._global);
		Game.RunUntil(() => GamePresentation.HaveDrawDodgeButton, 100);
		GlobalCannonBall ball = Shots(shooter).OfType<GlobalCannonBall>().Where(b => b.TargetEnemy == player).OrderBy(b => b.NetworkUniqueID).Last();
		ClickAt(GamePresentation.DodgeAmmoLeft);                           // the button: the car's roll decides
		if (GameManager.NumberOfMapDodgeSuccess[map] == 1)
		{
			Assert.True(Shown("Dodge Success") && ball.IsDodged && !ball.gameObject.activeSelf);
			Assert.Equal(1, GameManager.NumberDodSuccessSequence);
		}
		else
		{
			Assert.True(Shown("Dodge Fail") && !ball.IsDodged);
			Assert.Equal(0, GameManager.NumberDodSuccessSequence);
		}
	}

	[Fact]
	public void EachAilmentActsAndWearsOffAndAKilledCarStaysDownInARaceButComesBackInADeathmatch()
	{
		StartRace(1, 0);
		Car car = GameModel.LivingAICars[0];
		float maxSpeed = car.ModifierMaxSpeed, throttle = car.ExtraThrottleForce, health = car.CurrentHealth;
		// Stun before the boost it would cancel; the transform (12) last, as it keeps negative ones off.
		foreach (int number in new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 13, 12 })
		{
			Ailment ailment = new Ailment(number);
			ailment.EffectDuration = 0.6f;
			ailment.PowerParameters.Add(number == 5 ? 20f : 5f);
			car.AddAilment(ailment);
		}
		Assert.Equal(Enumerable.Range(1, 13), car.ailmentList.Select(a => a.ailmentNumber).OrderBy(n => n));
		Assert.Equal(maxSpeed + 20f - 5f, car.ModifierMaxSpeed);            // boost and slow
		Assert.Equal(throttle - 5f, car.ExtraThrottleForce);
		Assert.True(car.ReserveControl && car.IsStunned() && car.ContainsAilment(AilmentEnum.Transform));
		EngineHost.RunFrames(40);
		Assert.Empty(car.ailmentList);
		Assert.Equal(maxSpeed, car.ModifierMaxSpeed);
		Assert.Equal(throttle, car.ExtraThrottleForce);
		Assert.False(car.ReserveControl);
		Assert.True(car.CurrentHealth < health);                           // the burn's tick

		// A shot's hit finishes a car: in a race it burns out and stays a wreck.
		Car player = GameModel.PlayerCar;
		Ahead(car, player, 20f);
		car.InflictDamage(car.CurrentHealth - 1f);
		Fire(player);
		Hit(Shots(player).Single(), car);
		Assert.True(car.IsDying);
		EngineHost.RunFrames(150);
		Assert.True(car.IsDied);
		Assert.DoesNotContain(car, GameModel.LivingAICars);

		StartRace(1, 0, true);                                             // in a deathmatch it comes back
		car = GameModel.LivingAICars[0];
		player = GameModel.PlayerCar;
		Ahead(car, player, 20f);
		car.InflictDamage(car.CurrentHealth - 1f);
		Fire(player);
		Hit(Shots(player).Single(), car);
		Assert.True(car.IsDying);
		Assert.Equal(5, player.DeathmathScore);
		float step = EngineHost.FrameTime;
		try { EngineHost.FrameTime = 0.5f; EngineHost.RunFrames(40); }      // 20 s on a coarse clock
		finally { EngineHost.FrameTime = step; }
		Assert.Contains(car, GameModel.LivingAICars);
		Assert.Equal(car.MaxHealth, car.CurrentHealth);
	}

	[Fact]
	public void ReloadFollowsTheBoughtStatAndNoCastWhileStunnedOrShortOfMana()
	{
		StartRace(1, 0);
		Car player = GameModel.PlayerCar, other = Join(1, 0, 5);
		GameManager.UserTankStats[1, 0].currentCooldownReduction = 30;    // "weapon reload + 3"
		Assert.Equal(7f, player.CurrentSkill.ManaCost, 3);
		Assert.Equal(10f, other.CurrentSkill.ManaCost, 3);                 // the AI's tanks keep the base stat
		Assert.False(player.CurrentSkill.CanBeActivated());
		player.RestoreMana(100f);
		Assert.True(player.CurrentSkill.CanBeActivated());
		Ailment stun = new Ailment((int)AilmentEnum.Stun);
		stun.EffectDuration = 1f;
		player.AddAilment(stun);
		Assert.False(player.CurrentSkill.CanBeActivated());

		// LZ 55 ignores the stun a hit brings; its damage it takes.
		Car immune = Join(2, 2, 6);
		Ahead(immune, other, 20f);
		other.RestoreMana(100f);
		other.UseSkill(other.CurrentSkill);
		float health = immune.CurrentHealth;
		Hit(Shots(other).Single(), immune);
		Assert.True(immune.CurrentHealth < health);
		Assert.False(immune.ContainsAilment(AilmentEnum.Stun));
	}
}
