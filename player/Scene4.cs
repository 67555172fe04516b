// Scene 4, MapDock (HP Dock, map 1, 3 laps): a race track (RaceScene.cs).
public static partial class Scenes
{
	static void Scene4() { RaceScene(new Track { radius = 80f, boxes = 3, moneyGroups = 1 }); }
}
