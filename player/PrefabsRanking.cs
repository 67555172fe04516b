// The league's prefabs: the ranking reward popup (Resources "Atlas/RewardRanking") with its atlases and skin.
using UnityEngine;

public static partial class Scenes
{
	static void PrefabsRanking()
	{
		EngineHost.RegisterPrefab("Atlas/RewardRanking", () =>
		{
			GameObject popup = new GameObject("RewardRanking");
			Add<RewardRanking>(popup);
			return popup;
		});
	}
}
