// Scene 8, MapIsland (Ghost Island, map 5, 3 laps): a race track (RaceScene.cs).
public static partial class Scenes
{
	static void Scene8() { RaceScene(new Track { radius = 85f, boxes = 3, moneyGroups = 2 }); }
}
