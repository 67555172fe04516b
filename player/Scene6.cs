// Scene 6, MapCity (HN Tower, map 3, 4 laps): a race track (RaceScene.cs).
public static partial class Scenes
{
	static void Scene6() { RaceScene(new Track { radius = 70f, boxes = 4, moneyGroups = 2 }); }
}
