// Scene 12, the deathmatch arena (6.5 minutes of match time): a loop with a heal point (RaceScene.cs).
public static partial class Scenes
{
	static void Scene12() { RaceScene(new Track { radius = 50f, checkpoints = 6, boxes = 4, moneyGroups = 0, deathmatch = true }); }
}
