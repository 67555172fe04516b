// Scene 9, MapHG (HG Mountain, map 6, 3 laps): a race track (RaceScene.cs).
public static partial class Scenes
{
	static void Scene9() { RaceScene(new Track { radius = 95f, boxes = 5, moneyGroups = 1 }); }
}
