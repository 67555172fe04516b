// The ammunition prefabs (Common.*Prefab under Prefabs/Ammunitions) the casts, the machine gun, the trap
// box and the air plane load through EffectManager: each holds its ammunition component, a trigger
// collider for the hits, and the parts and inspector fields that component finds or reads. The effects
// beside them are missing art (blank objects), except the two the code reads a script from.
using System;
using UnityEngine;

public static partial class Scenes
{
	static void PrefabsAmmunition()
	{
		Ammo<CannonBall>(Common.cannonBallPrefab, null);
		Ammo<JumpingCannonBall>(Common.jumpingBallPrefab, null);
		// The multi ball chains on to a second car; it follows the checkpoints like the jumping one.
		Ammo<FoundTargetCannonBall>(Common.jumpingMultiBallPrefab, a => { a.multiTarget = true; a.modelTransform = Part(a.transform, "model"); a.forceFlyUpDuration = 0.5f; });
		Ammo<GlobalCannonBall>(Common.globalCannonBallPrefab, GlobalBall);
		Ammo<GlobalCannonBall>(Common.globalHelicopterPrefab, GlobalBall);
		Ammo<Laser>(Common.laserPrefab, null);
		Ammo<LaserHoming>(Common.laserHomingPrefab, null);
		Ammo<Laser_Drop>(Common.laserDropPrefab, LaserDrop);
		Ammo<Laser_Drop>(Common.laserDrop102Prefab, LaserDrop);
		Ammo<Rocket>(Common.rocketPrefab, null);
		Ammo<Rocket>(Common.bigRocketPrefab, null);
		Ammo<Rocket>(Common.helicopterRocketPrefab, null);
		Ammo<RocketHoming>(Common.rocketHomingPrefab, a => { a.modelTransform = Part(a.transform, "model"); a.forceFlyUpDuration = 0.5f; });
		Ammo<RocketHomingSmall>(Common.rocketHomingSmallPrefab, null);
		Ammo<RocketTrap>(Common.trapRocketPrefab, null);
		Ammo<Fuses>(Common.fusesPrefab, Fuses);
		Ammo<LandMine>(Common.bigLandMinePrefab, Mine);
		Ammo<LandMine>(Common.bigLandMine102Prefab, Mine);
		Ammo<WeaponsBarrel>(Common.weaponsBarrelPrefab, a => a.gameObject.AddComponent<Rigidbody>());
		Ammo<WeaponsBarrel>(Common.weaponsBarrel102Prefab, a => a.gameObject.AddComponent<Rigidbody>());
		Ammo<RollingBomb>(Common.rollingBombPrefab, null);
		Ammo<IceBreath>(Common.iceBreathPrefab, null);
		Ammo<IceSheet>(Common.iceSheetPrefab, IceSheet);
		Ammo<IceSheet>(Common.iceSheet102Prefab, IceSheet);
		Ammo<RollingSnowball>(Common.snowBallPrefab, a => a.modelTransform = Part(a.transform, "model"));
		Ammo<AmmoGun>(Common.ammoGunPrefab, null);
		Ammo<BoomAirPlane>(Common.boomAirPlanePrefab, null);

		Prefab(Common.fireBreathPrefab, go => { Trigger(go); Add<FireBreath>(go); });
		Prefab(Common.detectorDropPrefab, go => { go.AddComponent<SphereCollider>().isTrigger = true; Add<DetectorDropAmmo>(go); });
		Prefab(Common.slowByIceFxPrefab, go => Add<KeepParentUpVector>(go));
	}

	static void Prefab(string path, Action<GameObject> build)
	{
		EngineHost.RegisterPrefab(path, () => {
			GameObject go = Obj(path.Substring(path.LastIndexOf('/') + 1));
			build(go);
			return go;
		});
	}

	static void Ammo<T>(string path, Action<T> fill) where T : BaseAmmunition
	{
		Prefab(path, go => {
			Trigger(go);
			T ammo = Add<T>(go);
			if (fill != null) fill(ammo);
		});
	}

	static void Trigger(GameObject go)
	{
		go.AddComponent<BoxCollider>().isTrigger = true;
	}

	static void GlobalBall(GlobalCannonBall a)
	{
		Transform model = Part(a.transform, "model");
		a.myRender = model.gameObject.AddComponent<Renderer>();
		a.myParticle = Part(a.transform, "particle").gameObject;
		a.myParticle.AddComponent<ParticleSystem>();
	}

	static void LaserDrop(Laser_Drop a)
	{
		a.gameObject.AddComponent<Rigidbody>();
		a.right = Part(a.transform, "right").gameObject;
		a.left = Part(a.transform, "left").gameObject;
		a.laser = Part(a.transform, "laser");
		a.laser.gameObject.SetActive(false);
	}

	static void Mine(LandMine a)
	{
		a.gameObject.AddComponent<Rigidbody>();
		a.predictionLine = a.gameObject.AddComponent<LineRenderer>();
	}

	// Two mines the fuse lays side by side, each the other's pair.
	static void Fuses(Fuses a)
	{
		LandMine[] mines = new LandMine[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject mine = Obj(i == 0 ? "LandMineLeft" : "LandMineRight", a.transform);
			Trigger(mine);
			mines[i] = Add<LandMine>(mine);
			Mine(mines[i]);
		}
		mines[0].otherLandMine = mines[1];
		mines[1].otherLandMine = mines[0];
		a.landMineLeft = mines[0];
		a.landMineRight = mines[1];
	}

	static void IceSheet(IceSheet a)
	{
		a.gameObject.AddComponent<Rigidbody>();
		a.obEnableAfter = Part(a.transform, "sheet").gameObject;
		a.obEnableBefore = Part(a.transform, "ball").gameObject;
	}
}
