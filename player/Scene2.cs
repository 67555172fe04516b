// Scene 2, the showroom: ShowRoomManager with the five CarShowRoom tanks on the pedestal and their upgrade
// models, the NGUI buttons and labels it reads or its widgets message, the upgrade buttons, TankUpgradeGUI.
using UnityEngine;

public static partial class Scenes
{
	static void Scene2()
	{
		Camera camera = MainCamera();

		// Before the showroom, whose shop and unlock windows are drawn over the stat panel.
		Add<TankUpgradeGUI>(Obj("TankUpgradeGUI"));

		// Before the upgrade buttons, so its Awake gives the upgrade buttons the list they join in theirs.
		GameObject root = Obj("ShowRoomManager");
		ShowRoomManager room = Add<ShowRoomManager>(root);
		room.inputManager = Add<InputChooseManager>(root);
		room.inputManager._viewCamera = camera;

		room.pedestal = Obj("Pedestal").transform;
		int[] upgrades = { 5, 5, 4, 4, 5 };   // the models of each tank (tank 5's last two transform)
		room.listCar = new Transform[5];
		for (int t = 0; t < 5; t++)
		{
			GameObject car = Obj("Tank" + (t + 1), room.pedestal);
			CarShowRoom show = car.AddComponent<CarShowRoom>();
			show.transformerUpgrades = t == 4 ? new int[] { 3, 4 } : new int[0];
			show.upgrades = new Transform[upgrades[t]];
			for (int u = 0; u < upgrades[t]; u++)
			{
				GameObject model = Obj(string.Format("Tank{0:00}{1:00}", t + 1, u), car.transform);
				model.AddComponent<Renderer>();
				if (t == 4 && u >= 3) model.AddComponent<UpgradeShowroom>();
				show.upgrades[u] = model.transform;
			}
			room.listCar[t] = car.transform;
		}

		room.groupTranslate = Obj("GroupTranslate").transform;
		GameObject block = Obj("BlockBox");
		block.AddComponent<BoxCollider>().enabled = false;
		room.blockBoxTransform = block.transform;
		room.bgTransform = Obj("Background").transform;
		room.bgLeft = Obj("BgLeft", room.bgTransform).AddComponent<Renderer>();
		room.bgRight = Obj("BgRight", room.bgTransform).AddComponent<Renderer>();
		room.buttonsTransform = Obj("Buttons").transform;
		Transform buttons = room.buttonsTransform;

		room.nextButtonTransform = NguiButton("NextButton", buttons, root, "PlayGame").transform;
		room.nextButtonText = NguiLabel("NextLabel", room.nextButtonTransform, "NEXT");
		room.backButtonTransform = NguiButton("BackButton", buttons, root, "BackMainMenu").transform;
		room.backButtonText = NguiLabel("BackLabel", room.backButtonTransform, "BACK");
		NguiButton("ArrowRight", buttons, root, "NextShow");
		NguiButton("ArrowLeft", buttons, root, "PrevShow");
		room.showSkillBtnTransform = NguiButton("SkillButton", buttons, root, "ShowSkillDescription").transform;

		room.lbMoney = NguiLabel("TankName", buttons, "");
		room.avatarIcon = Obj("AvatarIcon", buttons).transform;
		room.avatarIcon.gameObject.AddComponent<Renderer>();
		room.skillDesBG = Obj("SkillDescription", room.groupTranslate);
		room.skillDesText = NguiLabel("SkillDescriptionText", room.skillDesBG.transform, "");
		room.skillDesBG.SetActive(false);
		room.LockTank = Obj("LockTank", buttons);
		room.loadingImageObj = Obj("LoadingImage", buttons);

		// The upgrade pictures, ten places a tank (tank index * 10 + upgrade).
		room.listUpgradeTankImage = new Material[50];
		for (int i = 0; i < 50; i++)
			room.listUpgradeTankImage[i] = (Material)Resources.Load("Materials/UpgradeTankImage" + i);

		// The upgrade buttons: an 11-character name prefix, then the upgrade digit.
		for (int u = 0; u < 5; u++)
		{
			GameObject b = NguiButton("UpgradeBtn_" + u, buttons, root, "OnUpgradeClick");
			UnlockUpgradeButton unlock = b.AddComponent<UnlockUpgradeButton>();
			unlock.texTank = Obj("Image", b.transform).AddComponent<UITexture>();
			unlock.textMesh = Obj("Lock", b.transform).AddComponent<UITexture>();
		}

	}

	// An NGUI button: a widget object whose click sends functionName to target.
	static GameObject NguiButton(string name, Transform parent, GameObject target, string functionName)
	{
		GameObject b = Obj(name, parent);
		b.AddComponent<BoxCollider>();
		UIButtonMessage message = b.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = functionName;
		return b;
	}

	static UILabel NguiLabel(string name, Transform parent, string text)
	{
		UILabel label = Obj(name, parent).AddComponent<UILabel>();
		label.text = text;
		return label;
	}
}
