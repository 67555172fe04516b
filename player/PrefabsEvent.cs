// The event prefabs the code loads from Resources: the rank reward popup.
using UnityEngine;

public static partial class Scenes
{
	static void PrefabsEvent()
	{
		EngineHost.RegisterPrefab("Atlas/EventRewardRanking", () => { GameObject go = Obj("EventRewardRanking"); Add<EventRewardRanking>(go); return go; });
	}
}
