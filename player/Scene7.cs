// Scene 7, MapForest (map 4, 3 laps): a race track (RaceScene.cs).
public static partial class Scenes
{
	static void Scene7() { RaceScene(new Track { radius = 100f, boxes = 4, moneyGroups = 1 }); }
}
