// Scene 10, the in-game tutorial: a race track (RaceScene.cs) on which InGameTutorialManager, added to
// GameManager's object by GameManager.StartInGameTutorial, runs its phases with the player's tank and one
// enemy. Its dodge step puts the enemy 15 checkpoints behind the player, so this loop has 20.
public static partial class Scenes
{
	static void Scene10() { RaceScene(new Track { radius = 80f, checkpoints = 20, boxes = 3, moneyGroups = 1 }); }
}
