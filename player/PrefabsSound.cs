// Prefabs of the sound family: the audio players SoundManager instantiates (Resources "Prefabs/AudioSource"
// for loops, "Prefabs/AudioSourceOneShot" for one-shots), each an object with an AudioSource.
using UnityEngine;

public static partial class Scenes
{
	static void PrefabsSound()
	{
		EngineHost.RegisterPrefab("Prefabs/AudioSource", () => AudioPlayer("AudioSource"));
		EngineHost.RegisterPrefab("Prefabs/AudioSourceOneShot", () => AudioPlayer("AudioSourceOneShot"));
	}

	static GameObject AudioPlayer(string name)
	{
		GameObject go = Obj(name);
		go.AddComponent<AudioSource>();
		return go;
	}
}
