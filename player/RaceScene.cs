// The race scenes (maps 4-9, deathmatch 12) share one builder: a loop track laid on a circle with the
// objects and inspector fields the race code finds or reads there. Each scene file gives its map's numbers.
using UnityEngine;

public static partial class Scenes
{
	// A map's numbers: the loop's radius, its checkpoints (a way point beside each), modifier box places
	// and money-group detectors; a deathmatch arena has a heal point, a race map the Grand Prix podium.
	class Track
	{
		public float radius = 60f;
		public int checkpoints = 4;
		public int boxes = 3;
		public int moneyGroups = 1;
		public bool deathmatch;
	}

	// A point of the loop at a fraction of the lap, facing the way cars drive (counterclockwise seen from
	// above, so the inside of the loop is on the left).
	static void OnLoop(Transform t, Track track, float lap, float inward = 0f)
	{
		float a = lap * 2f * Mathf.PI;
		Vector3 outward = new Vector3(Mathf.Cos(a), 0f, Mathf.Sin(a));
		t.position = (track.radius - inward) * outward;
		t.forward = new Vector3(-outward.z, 0f, outward.x);
	}

	// A trigger the cars drive through, tagged as the code looks for it.
	static GameObject Trigger(string name, string tag, Transform parent)
	{
		GameObject go = Obj(name, parent);
		go.tag = tag;
		go.AddComponent<BoxCollider>().isTrigger = true;
		return go;
	}

	static void RaceScene(Track t)
	{
		// The camera rig: CameraControl and its follow scripts; the first child holds the camera.
		GameObject rig = Obj("CameraRig");
		rig.AddComponent<SmoothFollowBySmoothDamp>();
		rig.AddComponent<iTweenEvent>();
		rig.AddComponent<SmoothLookAt>();
		Add<CameraControl>(rig);
		GameObject cam = Obj("Main Camera", rig.transform);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<SmoothFollowRoration>();

		Add<InputManager>(Obj("InputManager"));   // before GamePresentation, whose Start reads the control type
		GamePresentation hud = Add<GamePresentation>(Obj("GamePresentation"));
		hud.resultBetweenBoardButtonHeight = 30f;   // the gap above the results' buttons: a thirtieth of the board

		// The ground under the loop, its top at the track's height, on the layer the code's ground rays look for.
		GameObject ground = Obj("Ground");
		ground.layer = 12;
		ground.transform.position = new Vector3(0f, -0.5f, 0f);
		ground.AddComponent<BoxCollider>().size = new Vector3(2f * t.radius + 20f, 1f, 2f * t.radius + 20f);

		GameObject root = Obj("TrackManager");
		root.tag = Common.trackManagerTag;
		TrackManager track = root.AddComponent<TrackManager>();

		// Five start points on the grid just behind the start, one behind the other, in two lanes.
		track.startPoints = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			track.startPoints[i] = Obj("StartPoint" + i, root.transform).transform;
			OnLoop(track.startPoints[i], t, -0.01f * i, i % 2 == 0 ? -2f : 2f);
		}

		// Checkpoints in driving order; the last, just before the start, is the finish line. Every other
		// one and the finish are the important ones a lap must pass.
		track.checkPointParent = Obj("CheckPoints", root.transform).transform;
		System.Collections.Generic.List<Transform> important = new System.Collections.Generic.List<Transform>();
		for (int i = 0; i < t.checkpoints; i++)
		{
			GameObject cp = Trigger("Checkpoint" + i, Common.checkPointTag, track.checkPointParent);
			Checkpoint point = cp.AddComponent<Checkpoint>();
			OnLoop(cp.transform, t, (i + 1f) / t.checkpoints - 0.5f / t.checkpoints);
			point.eulerReset = cp.transform.eulerAngles;   // a car reset here faces the way of the track
			if (i % 2 == 1 || i == t.checkpoints - 1) important.Add(cp.transform);
		}
		track.importantCheckPoint = important.ToArray();

		// A way point ahead of each checkpoint, each leading to the next, round the loop.
		Transform wayParent = Obj("WayPoints", root.transform).transform;
		for (int i = 0; i < t.checkpoints; i++)
		{
			GameObject wp = Trigger("WayPoint" + i, Common.wayPointTag, wayParent);
			wp.AddComponent<WayPoint>();
			OnLoop(wp.transform, t, (i + 1f) / t.checkpoints, 1f);
			track.wayPointsList.Add(wp.transform);
		}
		for (int i = 0; i < t.checkpoints; i++)
			track.wayPointsList[i].GetComponent<WayPoint>().nextWayPoint = track.wayPointsList[(i + 1) % t.checkpoints];

		// Modifier box places, each with the detector child that warns the AI.
		track.modifierPosesParent = Obj("ModifierBoxes", root.transform).transform;
		for (int i = 0; i < t.boxes; i++)
		{
			Transform pose = Obj("BoxPlace" + i, track.modifierPosesParent).transform;
			OnLoop(pose, t, (i + 0.3f) / t.boxes);
			Trigger("Detector", Common.modifierBoxDetectorTag, pose);
		}
		track.dropBoxTransform = new Transform[0];
		track.homingBoxTransform = new Transform[0];
		track.globalBoxTransform = new Transform[0];
		track.machineGunTransform = new Transform[0];

		// Money groups: a car entering the area makes a group of coins show ahead of one of its places.
		for (int i = 0; i < t.moneyGroups; i++)
		{
			GameObject area = Obj("MoneyArea" + i, root.transform);
			OnLoop(area.transform, t, (i + 0.6f) / t.moneyGroups);
			area.AddComponent<MoneyGroupDetector>();
			Trigger("MoneyEnter" + i, Common.moneyGroupEnterTag, area.transform);
			Trigger("MoneyExit" + i, Common.moneyGroupExitTag, area.transform);
			for (int k = 0; k < 3; k++)
			{
				GameObject place = Obj("MoneyPlace", area.transform);
				place.tag = Common.moneyGroupPosTag;
				place.transform.localPosition = new Vector3(2f * (k - 1), 0f, 0f);
				place.transform.localRotation = Quaternion.identity;
			}
		}

		if (t.deathmatch)
		{
			// The heal point, inside the loop at its start.
			GameObject heal = Trigger("HealPoint", Common.healPointTag, root.transform);
			OnLoop(heal.transform, t, 0f, t.radius / 2f);
			heal.AddComponent<Renderer>();
			track._healPos = heal.AddComponent<HealPoint>();
		}
		else
		{
			// The Grand Prix podium at the centre, with the point the award camera flies from.
			GameObject podium = Obj("Podium");
			PodiumManager awards = podium.AddComponent<PodiumManager>();
			awards.miniMapCameraObj = Obj("MiniMapCamera");
			awards.miniMapCameraObj.AddComponent<Camera>();
			Obj("posCamera", podium.transform);
			awards.posFlashCamera = new Vector3[] { new Vector3(0f, 3f, 12f), new Vector3(-6f, 3f, 10f), new Vector3(6f, 3f, 10f) };
		}
	}
}
