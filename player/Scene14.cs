// Scene 14, the event board: EventBoardPresentation with its atlas and button textures (its banners come from the
// CDN's bundles, not from the scene), and the event ranking table that its EVENT RANKING button opens.
using UnityEngine;

public static partial class Scenes
{
	static void Scene14()
	{
		MainCamera();

		EventBoardPresentation board = Add<EventBoardPresentation>(Obj("EventBoard"));
		board.bannerAtlasTexes = new Texture[10];
		Add<EventRankingTableGUI>(Obj("EventRankingTable"));
	}
}
