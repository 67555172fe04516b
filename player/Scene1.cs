// Scene 1, the main menu: MainMenuManager (its buttons are drawn in OnGUI and polled in Update) with the
// NGUI panels it opens, each under the camera object it finds by name; the ranking table, the daily
// mission window and the menu's tank show. Art is left out; each panel's title is a label. The NGUI
// buttons are not modelled: a script sends their message to "MainMenu" (`send MainMenu NewContinue`).
using UnityEngine;

public static partial class Scenes
{
	static void Scene1()
	{
		GameObject ui = Obj("UI Root");
		GameObject menuObj = Obj("MainMenu", ui.transform);
		GameObject start = Panel("StartGameCamera", ui, "NEW PROFILE: ENTER YOUR NAME");
		GameObject setting = Panel("SettingCamera", ui, "SETTINGS");
		Panel("HelpCamera", ui, "ABOUT");
		GameObject cont = Panel("ContinueCamera", ui, "PROFILES");
		GameObject list = Panel("ListLoadCamera", ui, null);
		list.AddComponent<UIDraggableCamera>();
		Panel("ListAbout", ui, null);

		GameObject backgroundBlack = Obj("BackgroundBlack", ui.transform);
		MainMenuManager menu = Add<MainMenuManager>(menuObj);
		menu.uiTransform = ui.transform;
		menu.backgroundBlack = backgroundBlack.AddComponent<UITexture>();
		menu.bgLeft = Obj("BGLeft").AddComponent<Renderer>();
		menu.bgRight = Obj("BGRight").AddComponent<Renderer>();
		menu.detectIntegrateMenu = Obj("DetectIntegrateMenu", ui.transform);
		menu.hideObjectFor102 = Obj("HideFor102", ui.transform);
		menu.userName = Obj("UserName", start.transform).AddComponent<UIInput>();
		menu.bgmSlider = Obj("BGMSlider", setting.transform).AddComponent<UISlider>();
		menu.sfxSlider = Obj("SFXSlider", setting.transform).AddComponent<UISlider>();
		menu.optionLists = new UISelectedOption[3];
		for (int i = 0; i < 3; i++)
		{
			GameObject option = Obj("Controller" + (i + 1), setting.transform);
			menu.optionLists[i] = Add<UISelectedOption>(option);
			menu.optionLists[i].bg = option.AddComponent<Renderer>();
		}
		menu._grid = Obj("Grid", list.transform).AddComponent<UIGrid>();
		menu.loadContunueBtn = Button("LoadButton", cont);
		menu.deleteContinueBtn = Button("DeleteButton", cont);

		Add<RankingTableGUI>(Obj("RankingTable"));
		Add<DailyMissionPresentation>(Obj("DailyMissions"));

		TransformMainmenuManager show = Obj("MenuTank").AddComponent<TransformMainmenuManager>();
		show.tankTransform = Animated("Tank");
		show.robotStartTransform = Animated("RobotStart");
		show.robotReturnTransform = Animated("RobotReturn");
	}

	// A panel's camera object, with the panel's title (what `screen` shows while it is open).
	static GameObject Panel(string name, GameObject ui, string title)
	{
		GameObject go = Obj(name, ui.transform);
		if (title != null) Obj("Title", go.transform).AddComponent<UILabel>().text = title;
		return go;
	}

	// An NGUI button that ButtonControl greys out or enables: its collider, its tint, background and label.
	static ButtonControl Button(string name, GameObject panel)
	{
		GameObject go = Obj(name, panel.transform);
		go.AddComponent<BoxCollider>();
		go.AddComponent<UIButtonColor>();
		ButtonControl b = go.AddComponent<ButtonControl>();
		b.bgRender = Obj("Background", go.transform).AddComponent<Renderer>();
		b._text = Obj("Label", go.transform).AddComponent<UILabel>();
		b._text.text = name == "LoadButton" ? "LOAD" : "DELETE";
		b.enableMat = (Material)Resources.Load("Materials/ButtonEnable");     // missing art
		b.disableMat = (Material)Resources.Load("Materials/ButtonDisable");
		return b;
	}

	static Transform Animated(string name)
	{
		GameObject go = Obj(name);
		go.AddComponent<Animation>();
		return go.transform;
	}
}
