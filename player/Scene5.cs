// Scene 5, MapDesert (map 2, 4 laps): a race track (RaceScene.cs).
public static partial class Scenes
{
	static void Scene5() { RaceScene(new Track { radius = 90f, boxes = 4, moneyGroups = 1 }); }
}
