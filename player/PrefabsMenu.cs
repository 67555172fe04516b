// Prefabs of the main menu: the profile list's row (Resources "Prefabs/ItemLoadRow"), an NGUI row dragged
// with the list's camera, with the children "Label" (the name) and "BG" (the selection highlight).
using UnityEngine;

public static partial class Scenes
{
	static void PrefabsMenu()
	{
		EngineHost.RegisterPrefab("Prefabs/ItemLoadRow", () =>
		{
			GameObject row = Obj("ItemLoadRow");
			row.AddComponent<UIDragCamera>();
			Obj("Label", row.transform).AddComponent<UILabel>();
			Obj("BG", row.transform).SetActive(false);
			return row;
		});
	}
}
