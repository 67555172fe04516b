// The tank gadget prefabs (Common.tankGadgetsPrefab) a car puts on when it is made: each holds its
// gadget component and the parts it shows, hides, turns or reads (shields, nitro nozzles with their
// flame, saws, guns); a trigger collider where the gadget acts on contact. The icons are missing art.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Registers one builder per gadget path; Prefab runs it only when that path is loaded,
	/// building a fresh object each time. The two indices match the component's digits, so [1][2]
	/// gets Tank0102Gadget. Gadgets that act on contact get Trigger's box trigger collider on the
	/// root.
	/// </summary>
	static void PrefabsGadgets()
	{
		Prefab(Common.tankGadgetsPrefab[1][1], go => {
			Tank0101Gadget g = Add<Tank0101Gadget>(go);
			g.shieldTransform = Shown(go, "shield");
			g.nitroTransforms = Nozzles(go, 2);
		});
		Prefab(Common.tankGadgetsPrefab[1][2], go => Add<Tank0102Gadget>(go).nitroObj = Flames(go, 2));
		Prefab(Common.tankGadgetsPrefab[1][3], go => Add<Tank0103Gadget>(go));
		Prefab(Common.tankGadgetsPrefab[1][4], go => Add<Tank0104Gadget>(go).gunTransform = Part(go.transform, "gun"));
		Prefab(Common.tankGadgetsPrefab[2][1], go => {
			Tank0201Gadget g = Add<Tank0201Gadget>(go);
			g.shieldFrontTransform = Shown(go, "shieldFront");
			g.shieldBackTransform = Shown(go, "shieldBack");
		});
		Prefab(Common.tankGadgetsPrefab[2][2], go => Add<Tank0202Gadget>(go).shield1Transform = Shown(go, "shield"));
		Prefab(Common.tankGadgetsPrefab[2][3], go => { Trigger(go); Add<Tank0203Gadget>(go).blockShieldTransform = Shown(go, "shield"); });
		Prefab(Common.tankGadgetsPrefab[2][4], go => { Trigger(go); Add<Tank0204Gadget>(go).sawBladeTransform = Part(go.transform, "sawBlade"); });
		Prefab(Common.tankGadgetsPrefab[3][1], go => Add<Tank0301Gadget>(go).nitroTransforms = Nozzles(go, 3));
		Prefab(Common.tankGadgetsPrefab[3][2], go => Add<Tank0302Gadget>(go).shieldTransform = Shields(go, 2));
		Prefab(Common.tankGadgetsPrefab[3][3], go => Add<Tank0303Gadget>(go).shieldTransform = Shields(go, 2));
		Prefab(Common.tankGadgetsPrefab[4][1], go => {
			Tank0401Gadget g = Add<Tank0401Gadget>(go);
			g.shieldTransform = Shown(go, "shield");
			g.gunTransform = Part(go.transform, "gun");
		});
		Prefab(Common.tankGadgetsPrefab[4][2], go => {
			Trigger(go);
			Tank0402Gadget g = Add<Tank0402Gadget>(go);
			g.leftSawTransform = Part(go.transform, "leftSaw");
			g.rightSawTransform = Part(go.transform, "rightSaw");
			g.leftSawBladeTransform = Part(g.leftSawTransform, "blade");
			g.rightSawBladeTransform = Part(g.rightSawTransform, "blade");
			// Each blade sits one unit ahead of its saw's pivot, so turning the saw swings the
			// blade out to the side.
			g.leftSawBladeTransform.localPosition = Vector3.forward;
			g.rightSawBladeTransform.localPosition = Vector3.forward;
			// The active turns mirror each other about the car's forward axis: the left saw yaws
			// to -60 degrees, the right to +60.
			g.leftSawActiveRot = new Vector3(0f, -60f, 0f);
			g.rightSawActiveRot = new Vector3(0f, 60f, 0f);
		});
		Prefab(Common.tankGadgetsPrefab[4][3], go => {
			Tank0403Gadget g = Add<Tank0403Gadget>(go);
			g.nitroObj = Flames(go, 2);
			g.backShieldTransform = Shown(go, "backShield");
			g.sparkTransform = Part(go.transform, "spark");
			// The back shield object doubles as the contact detector, so it gets its own trigger
			// and detector script. This must follow Shown, which creates that object.
			GameObject detector = g.backShieldTransform.gameObject;
			Trigger(detector);
			detector.AddComponent<Tank0403GadgetShieldDetector>();
		});
		Prefab(Common.tankGadgetsPrefab[5][1], go => Add<Tank0501Gadget>(go).shieldTransform = Shown(go, "shield"));
		Prefab(Common.tankGadgetsPrefab[5][2], go => Add<Tank0502Gadget>(go).shieldTransform = Shields(go, 2));
	}

	/// <summary>
	/// Each call makes a new child under parent through Obj, even when the name repeats. Fields set
	/// from it refer to that new object.
	/// </summary>
	static Transform Part(Transform parent, string name)
	{
		return Obj(name, parent).transform;
	}

	// A part with a mesh the gadget shows or hides.
	static Transform Shown(GameObject go, string name)
	{
		Transform part = Part(go.transform, name);
		part.gameObject.AddComponent<Renderer>();
		return part;
	}

	/// <summary>
	/// Parts are named by index from zero: a count of 2 gives shield0 and shield1, each with a
	/// Renderer. A count of 0 gives an empty array.
	/// </summary>
	static Transform[] Shields(GameObject go, int count)
	{
		Transform[] shields = new Transform[count];
		for (int i = 0; i < count; i++) shields[i] = Shown(go, "shield" + i);
		return shields;
	}

	// Nitro nozzles, each with its flame as first child.
	static Transform[] Nozzles(GameObject go, int count)
	{
		Transform[] nozzles = new Transform[count];
		for (int i = 0; i < count; i++)
		{
			nozzles[i] = Shown(go, "nozzle" + i);
			// The flame is only parented, not stored; the returned array holds the nozzles alone.
			Part(nozzles[i], "flame");
		}
		return nozzles;
	}

	/// <summary>
	/// Unlike the nozzle flames, these are direct children of the gadget root named nitro0, nitro1
	/// and so on, each with a ParticleSystem, returned as GameObjects.
	/// </summary>
	static GameObject[] Flames(GameObject go, int count)
	{
		GameObject[] flames = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			flames[i] = Part(go.transform, "nitro" + i).gameObject;
			flames[i].AddComponent<ParticleSystem>();
		}
		return flames;
	}

	// The transforming tanks' two bodies, each with the animations the transformer plays (one second
	// each): GB 106's tank and walking robot, GB 116's helicopter and rolling ball.
	static void Transformer(GameObject tank, int upgrade)
	{
		// Both bodies and their clip sets are built whichever transformer is chosen; only the
		// component and its extra parts differ.
		Transform body = Part(tank.transform, "TankBody"), robot = Part(tank.transform, "RobotBody");
		Animation bodyClips = Clips(body, "transform_to_tank", "tank_to_robot", "run");
		Animation robotClips = Clips(robot, "robot_to_tank", "transform_to_robot", "run", "jump_start", "jump_end", "roll");
		// Tank calls this only for upgrades 3 and 4, so the else branch serves upgrade 4 (and any
		// other value passed).
		if (upgrade == 3)
		{
			GB26Transform gb = tank.AddComponent<GB26Transform>();
			gb.tankTransform = body;
			gb.robotTransform = robot;
			// Each renderer list has a single entry, the Renderer added on the body object itself.
			gb.tankRenderers = new Renderer[] { body.gameObject.AddComponent<Renderer>() };
			gb.robotRenderers = new Renderer[] { robot.gameObject.AddComponent<Renderer>() };
			gb.robotLeftLeg = Part(robot, "LeftLeg");
			gb.robotRightLeg = Part(robot, "RightLeg");
		}
		else
		{
			APHeliTransformer heli = tank.AddComponent<APHeliTransformer>();
			heli.tankTransform = body;
			heli.robotTransform = robot;
			heli.tankRenderers = new Renderer[] { body.gameObject.AddComponent<Renderer>() };
			heli.robotRenderers = new Renderer[] { robot.gameObject.AddComponent<Renderer>() };
			// The fan is found by the HeliFan on it, not through a field of the transformer.
			Part(body, "Fan").gameObject.AddComponent<HeliFan>();
		}
	}

	static Animation Clips(Transform part, params string[] names)
	{
		Animation animation = part.gameObject.AddComponent<Animation>();
		// Each clip is registered under its own name, so playing a clip by the same name finds it;
		// an empty name list leaves an Animation with no clips.
		foreach (string name in names) animation.AddClip(new AnimationClip(name, 1f), name);
		return animation;
	}
}
