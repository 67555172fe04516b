// The scenes and prefabs the engine player would load from the game's build: each builder holds just
// the objects and inspector fields the code finds or reads there. Art is a blank placeholder.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	// Every method named Scene<N> builds scene N; each family's Prefabs... method registers its prefabs.
	public static void Register()
	{
		PrefabsSound();
		PrefabsMenu();
		PrefabsRanking();
		PrefabsPunchText();
		PrefabsRace();
		PrefabsEvent();
		foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
		{
			MethodInfo method = m;
			if (method.Name.StartsWith("Scene") && int.TryParse(method.Name.Substring(5), out int index))
				EngineHost.RegisterScene(index, () => method.Invoke(null, null));
		}
		PrefabsAmmunition();
		PrefabsGadgets();
	}

	// The folder of the game's data files (src/Data, copied beside the build).
	public static string DataPath = Path.Combine(AppContext.BaseDirectory, "Data");

	static TextAsset Data(string file)
	{
		TextAsset t = new TextAsset(File.ReadAllText(Path.Combine(DataPath, file)));
		t.name = Path.GetFileNameWithoutExtension(file);
		return t;
	}

	static GameObject Obj(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go;
	}

	// The scene's camera, tagged as Camera.main finds it.
	static Camera MainCamera()
	{
		GameObject cam = Obj("Main Camera");
		cam.tag = "MainCamera";
		return cam.AddComponent<Camera>();
	}

	static T Add<T>(GameObject go) where T : Component
	{
		T c = go.AddComponent<T>();
		Art(c);
		return c;
	}

	// Missing art: every texture field left empty gets a blank placeholder named after the field, every
	// texture array (null or holding gaps) ten of them, every skin a blank skin.
	static void Art(Component c)
	{
		for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
				string name = t.Name + "." + f.Name;
				if ((f.FieldType == typeof(Texture) || f.FieldType == typeof(Texture2D)) && f.GetValue(c) == null)
					f.SetValue(c, Blank(name));
				else if ((f.FieldType == typeof(Texture[]) || f.FieldType == typeof(Texture2D[])))
				{
					Array a = (Array)f.GetValue(c);
					Array filled = Array.CreateInstance(f.FieldType.GetElementType(), Math.Max(a == null ? 0 : a.Length, 10));
					for (int i = 0; i < filled.Length; i++)
						filled.SetValue(a != null && i < a.Length && a.GetValue(i) != null ? a.GetValue(i) : Blank(name + i), i);
					f.SetValue(c, filled);
				}
				else if (f.FieldType == typeof(GUISkin) && f.GetValue(c) == null)
					f.SetValue(c, new GUISkin());
			}
	}

	static Texture2D Blank(string name)
	{
		Texture2D t = new Texture2D(64, 64);
		t.name = name;
		return t;
	}
}
