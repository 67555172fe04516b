// Scene 3, choose map: ChooseMapManager with the nine map boards, the map's title, description, minimap,
// laps and stars, the four difficulty labels, the tutorial toggle and the NGUI buttons that message it.
using UnityEngine;

public static partial class Scenes
{
	static void Scene3()
	{
		Camera camera = MainCamera();

		// The manager and its input chooser share this object, which every NGUI button below
		// targets with its message.
		GameObject root = Obj("ChooseMapManager");
		// Add, unlike a plain AddComponent, fills the component's empty texture and skin fields
		// with blank placeholders.
		ChooseMapManager choose = Add<ChooseMapManager>(root);
		choose.inputManager = Add<InputChooseManager>(root);
		choose.inputManager._viewCamera = camera;

		Transform maps = Obj("Maps").transform;
		// The board count follows Common.titleChooseMap's length, so there is one board for each
		// entry of that table.
		choose.listMap = new Transform[Common.titleChooseMap.Length];
		for (int i = 0; i < choose.listMap.Length; i++)
			choose.listMap[i] = Obj("Map" + i, maps).transform;

		choose.bgTransform = Obj("Background").transform;
		choose.buttonsTransform = Obj("Buttons").transform;
		Transform buttons = choose.buttonsTransform;
		choose.playBtnTransform = NguiButton("PlayButton", buttons, root, "PlayGame").transform;
		// The label is a child of the button, so it moves with the button's transform.
		choose.nextButtonText = NguiLabel("PlayLabel", choose.playBtnTransform, "Next");
		choose.backBtnTransform = NguiButton("BackButton", buttons, root, "BackMainMenu").transform;
		choose.backButtonText = NguiLabel("BackLabel", choose.backBtnTransform, "Back");
		choose.arrowLeft = NguiButton("ArrowLeft", buttons, root, "PrevShow").transform;
		choose.arrowRight = NguiButton("ArrowRight", buttons, root, "NextShow").transform;

		choose.titleMap = NguiLabel("MapTitle", buttons, "");
		choose.descriptionMap = NguiLabel("MapDescription", buttons, "");
		choose.lapText = NguiLabel("Laps", buttons, "");
		choose.minimapRender = Obj("Minimap", buttons).AddComponent<Renderer>();
		choose.starsForMap = new Renderer[3];
		for (int i = 0; i < 3; i++)
			choose.starsForMap[i] = Obj("Star" + i, buttons).AddComponent<Renderer>();

		choose.difficultGroupTransform = Obj("Difficulties", buttons).transform;
		// This order fixes each label's index in difficultiesLabel: 0 is Easy and 3 is Insane.
		string[] difficulties = { "Easy", "Normal", "Hard", "Insane" };
		choose.difficultiesLabel = new UILabel[4];
		for (int i = 0; i < 4; i++)
		{
			// The message name is built from the difficulty, so the "Hard" button sends
			// SetDifficultyHard to the manager.
			GameObject b = NguiButton(difficulties[i], choose.difficultGroupTransform, root, "SetDifficulty" + difficulties[i]);
			// The label sits on the button object itself, and its text is the upper-cased name,
			// such as "HARD".
			choose.difficultiesLabel[i] = b.AddComponent<UILabel>();
			choose.difficultiesLabel[i].text = difficulties[i].ToUpper();
		}
		choose.lineDifficultyTransform = Obj("DifficultyLine", choose.difficultGroupTransform).transform;

		choose.tutorialTransform = Obj("Tutorial", buttons).transform;
		// The tutorial button and its point hang under the Tutorial group, so moving the group
		// carries both.
		choose.tutorialButtonTransform = NguiButton("TutorialButton", choose.tutorialTransform, root, "ChooseTutorialGame").transform;
		choose.pointTutorial = Obj("TutorialPoint", choose.tutorialTransform).AddComponent<Renderer>();
	}
}
