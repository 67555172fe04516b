// The punch-text prefab (Resources Prefabs/PickupGold, which EffectManager loads for GraphicalEffect.PunchText):
// the text mesh that rewards write "+N Gold" into.
using UnityEngine;

public static partial class Scenes
{
	static void PrefabsPunchText()
	{
		EngineHost.RegisterPrefab(Common.pickupGoldPrefab, () =>
		{
			GameObject go = Obj("PickupGold");
			go.AddComponent<TextMesh>();
			return go;
		});
	}
}
