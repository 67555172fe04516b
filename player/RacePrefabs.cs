// The prefabs a race loads by path (Resources): GameModel, the tanks, and the few pickups and marks whose
// components the race code reads. Everything else a race loads is missing art: a blank object.
using UnityEngine;

public static partial class Scenes
{
	static void PrefabsRace()
	{
		EngineHost.RegisterPrefab(Common.gameModelPrefab, () =>
		{
			GameObject model = Obj("GameModel");
			Add<GameModel>(model);
			Obj("NetworkView", model.transform).AddComponent<PhotonView>();
			return model;
		});
		for (int tank = 1; tank <= 5; tank++)
			for (int upgrade = 0; upgrade <= 4; upgrade++)
			{
				int n = tank, u = upgrade;
				EngineHost.RegisterPrefab(string.Format("{0}Tank{1:00}{2:00}", Common.tankPrefabPath, n, u), () => Tank(n, u));
			}
		EngineHost.RegisterPrefab(Common.lockingSymbol, () => Shown("lockSymbol"));
		EngineHost.RegisterPrefab("Prefabs/podiumFinish", () =>
		{
			GameObject podium = Obj("podiumFinish");
			for (int i = 3; i >= 1; i--) Shown("Step" + i).transform.parent = podium.transform;   // third, second, first
			return podium;
		});
		EngineHost.RegisterPrefab(Common.moneyGroupPrefab, MoneyGroupPrefab);
		// A modifier box: the box the cars drive into, with its retextured faces and spring.
		EngineHost.RegisterPrefab(Common.modifierBoxPrefab, () =>
		{
			GameObject box = Obj("ModifierBox");
			box.tag = Common.modifierBoxTag;
			box.AddComponent<BoxCollider>().isTrigger = true;
			box.AddComponent<ModifierBox>();
			Shown("Faces", box.transform).tag = Common.modifierBoxTexTag;
			Shown("Spring", box.transform).tag = Common.modifierBoxSpringTag;
			return box;
		});
		// The floating "+1 screw" text (PrefabsPunchText has the gold one).
		EngineHost.RegisterPrefab(Common.pickupPumkinPrefab, () => { GameObject t = Obj("ScrewText"); t.AddComponent<TextMesh>(); return t; });
	}

	// An object with a renderer of its own (a visible mark).
	static GameObject Shown(string name, Transform parent = null)
	{
		GameObject go = Obj(name, parent);
		go.AddComponent<Renderer>();
		return go;
	}

	// A tank: the body with its Car, the four wheel colliders each with a trail, and the children the
	// code finds by name. Tank 5 upgrades 3 and 4 are the transforming tanks.
	static GameObject Tank(int number, int upgrade)
	{
		GameObject tank = Obj(string.Format("Tank{0:00}{1:00}", number, upgrade));
		tank.tag = Common.carTag;
		tank.layer = 14;   // the layer the saw gadgets grab and look for
		tank.AddComponent<Rigidbody>();
		tank.AddComponent<BoxCollider>();
		tank.AddComponent<PhotonView>();
		tank.AddComponent<AudioSource>();
		GameObject model = Shown("Model", tank.transform);
		Shown("AvatarMinimap", tank.transform);
		Shown("ShadowPlane", tank.transform);
		Obj("DisplayName", tank.transform).AddComponent<TextMesh>();
		if (number == 5 && upgrade >= 3) Transformer(tank, upgrade);   // awake before the car that starts it
		Car car = tank.AddComponent<Car>();
		car.carNumber = number;
		car.carUpgrade = upgrade;
		car.carModel = model.transform;
		car.carRenderers = new Renderer[] { model.GetComponent<Renderer>() };
		car.centerOfMass = Obj("CenterOfMass", tank.transform).transform;
		car.turretTransform = Obj("Turret", tank.transform).transform;   // the weapons fire from it
		car.turretTransform.localPosition = Vector3.up;
		car.lfWheelCollider = Wheel(tank, "WheelLF", -1f, 1f);
		car.rfWheelCollider = Wheel(tank, "WheelRF", 1f, 1f);
		car.lbWheelCollider = Wheel(tank, "WheelLB", -1f, -1f);
		car.rbWheelCollider = Wheel(tank, "WheelRB", 1f, -1f);
		// The machine gun: shown while it fires, with its muzzle flash.
		car.gunTransform = Obj("Gun", tank.transform).transform;
		car.gunTransform.gameObject.SetActive(false);
		car.gunTransforms = new Transform[] { car.gunTransform };
		car.gunsFlash = new Transform[] { Shown("GunFlash", car.gunTransform).transform };
		car.gunTransformsRobot = new Transform[0];
		car.gunsFlashRobot = new Transform[0];
		car.caseGunTransforms = new Transform[0];
		if (number == 5 && upgrade >= 3)
		{
			car.isTransformer = true;
			car.transformerTransform = Shown("Transformer", tank.transform).transform;
			car.carTransformRenderer = car.transformerTransform.GetComponent<Renderer>();
		}
		return tank;
	}

	static WheelCollider Wheel(GameObject tank, string name, float x, float z)
	{
		GameObject wheel = Obj(name, tank.transform);
		wheel.transform.localPosition = new Vector3(x, 0f, z);
		WheelCollider collider = wheel.AddComponent<WheelCollider>();
		Obj("Trail", wheel.transform).AddComponent<TrailRenderer>();
		Shown("Wheel", wheel.transform).AddComponent<WheelPresentation>();
		return collider;
	}

	// A group of five coins in a row; each coin can turn into a pumpkin.
	static GameObject MoneyGroupPrefab()
	{
		GameObject group = Obj("MoneyGroup");
		MoneyGroup script = group.AddComponent<MoneyGroup>();
		script.goldItems = new MoneyItem[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject coin = Shown("Coin" + i, group.transform);
			coin.tag = Common.moneyItemTag;
			coin.transform.localPosition = new Vector3(0f, 0f, 3f * i);
			coin.AddComponent<BoxCollider>().isTrigger = true;
			MoneyItem item = coin.AddComponent<MoneyItem>();
			item.pumkinTransform = Shown("Pumpkin", coin.transform).transform;
			script.goldItems[i] = item;
		}
		return group;
	}
}
