//	***** Audio Source ****
//	Look for Audo Source on SoundClipPlayer
//	Property          Function
//	Volume            Sound volume (0.0 to 1.0)
//	Pitch             Frequency value (0.8 - 1.1)
//	Priority			  Determines priority in case there are too many 
//	  	              sounds being played at once. It will be ignored 
//								if lower than 128 (less priority). Use 0 for important music 
//	Loop	            Check if we want to loop this clip
//	Pan Level 
//		-	Drag the slider all the way to 2D if we don't want the panning and 
//					attenuation.

//	Attenuation (for 3D)
//	These settings very something to do with how the sound is heard in the 3D world, leave it by default
using UnityEngine;
using System.Collections;
using System.Collections.Generic;	// IEnumerator
using System;	// Array

/// <summary>
/// Singleton audio hub: every static member goes through staticScript, so one instance must be
/// awake before any call. Clip slots follow the SoundClipEnum value: below 100 effects, 100 to 199
/// music, 200 to 299 voices.
/// </summary>
public class SoundManager : MonoBehaviour 
{
	private static SoundManager staticScript;
	/// <summary>
	/// Counts down to zero; while positive, new voice lines are dropped.
	/// </summary>
	private float voiceReenableCountdown ;
	
	private AudioClip[] audioClips = new AudioClip[300];
	private List<GameObject> audioLoopPlayerObj = new List<GameObject>();
	private List<Transform> loopClipPlayers = new List<Transform>();
	private List<Transform> sfxLoopClipPlayers = new List<Transform>();
	private List<Transform> bgmClipPlayers = new List<Transform>();
	private List<GameObject> oneShotPlayerObj = new List<GameObject>();
	
	/// <summary>
	/// Volumes are stored on a 0 to 10 scale and divided by 10 before use, e.g. 5 gives 0.5.
	/// </summary>
	public static float sfxVolume = 5.0f;
	public static float bgmVolume = 10.0f;
	
	private const string loopPlayerPrefab = "Prefabs/AudioSource";
	private const string oneShotPlayerPrefab = "Prefabs/AudioSourceOneShot";
	
	//Add SoundManager to objects in scene
	void Awake () 
	{
		// Set in Awake so other scripts' Start methods can already use the static calls.
		staticScript = this;
	}
	
	void Start() 
	{
		if (PlayerPrefs.HasKey ("sfxSoundVolume"))
			sfxVolume = PlayerPrefs.GetFloat ("sfxSoundVolume");
		if (PlayerPrefs.HasKey ("bgmSoundVolume"))
			bgmVolume = PlayerPrefs.GetFloat ("bgmSoundVolume");
		
		audio.Play();		
	}
	
	//Update Soundmanager clip
	void Update () 
	{
		if(voiceReenableCountdown > 0f)
		{
			voiceReenableCountdown -= Time.deltaTime;
		}	
	}
	
	private IEnumerator CreateSoundPool()
	{
		int i = 0;
		while(i < 5)
		{
			// Loads these clips ahead of use, one per frame, to spread the Resources.Load cost.
			GetClip(SoundClipEnum.PickedCoinEcho);
			yield return new WaitForEndOfFrame();
			i++;
		}
		GetClip(SoundClipEnum.lap_sung);
		yield return new WaitForEndOfFrame();
		GetClip(SoundClipEnum.lap_sung);
		yield return new WaitForEndOfFrame();		
		GetClip(SoundClipEnum.sung_may);		
	}
	
	public static void ClearSoundFX()
	{
		//Some random sounds by default so it won't clear it
		for (int i = 1; i < 100; i ++)
			staticScript.audioClips [i] = null;	
	}
	
	//Overload
	public static void PlayClip(AudioClip audioClip, float delay)
	{
		staticScript.StartCoroutine (staticScript.IEPlayClip(audioClip, delay));
	}
	
	//Overload
	public static void PlayClip(AudioClip audioClip, float delay, float newVolume)
	{
		staticScript.StartCoroutine (staticScript.IEPlayClip(audioClip, delay, newVolume, null));
	}
	
	//Overload
	public static void PlayClip(AudioClip audioClip, float delay, Transform parent)
	{
		// Parented plays with no volume given use the current effects volume.
		staticScript.StartCoroutine (staticScript.IEPlayClip(audioClip, delay, sfxVolume / 10, parent));
	}
	
	//Overload
	public static void PlayClip(AudioClip audioClip, float delay, Transform parent, float newVolume)
	{
		staticScript.StartCoroutine (staticScript.IEPlayClip(audioClip, delay, newVolume, parent));
	}
	
	private IEnumerator IEPlayClip(AudioClip audioClip, float delay)
	{
		//Delay
		yield return new WaitForSeconds(delay);
			
		//Play audio
		audio.PlayOneShot (audioClip);
	}	
	
	private IEnumerator IEPlayClip(AudioClip audioClip, float delay, float newVolume, Transform parent)
	{
		// The shared source's volume is saved here and put back after the clip, so it can be
		// raised for voices.
		float oldVolume = audio.volume;
		//Delay
		yield return new WaitForSeconds(delay);
		
		//Play audio
		audio.volume = newVolume;
		
		//Check if it is voice and if countdown permit to play
		if(Array.IndexOf(staticScript.audioClips, audioClip) >= 200 && Array.IndexOf(staticScript.audioClips, audioClip) < 300)
		{
			// Voices play 30% louder than the passed volume.
			audio.volume *= 1.3f;
			// Only one voice every 5 seconds; a line arriving during the wait is dropped, not
			// queued.
			if(voiceReenableCountdown > 0f)
			{
				audio.volume = oldVolume;
				yield break;
			}
			else
				voiceReenableCountdown = 5f;
		}
		
		if(parent == null)
			audio.PlayOneShot (audioClip, newVolume);
		else
		{
			AudioSource audioSource = parent.GetComponentInChildren<AudioSource>() as AudioSource;
			if (audioSource != null) 
			{
				// A source already playing on the parent is not interrupted; the new clip is
				// skipped.
				if (!audioSource.isPlaying)
					audioSource.PlayOneShot(audioClip, newVolume);
			}
			else
			{
				// Reuses an idle one-shot player or creates one, then attaches it to the parent so
				// the sound follows it.
				GameObject clipPlayer = staticScript.GetPlayer(false);
				clipPlayer.name = audioClip.name + "_Player";
				clipPlayer.transform.parent = parent;
				clipPlayer.transform.localPosition = Vector3.zero;
				AudioSource aSource = clipPlayer.audio;
				aSource.PlayOneShot(audioClip, newVolume);
			}
		}
		
		// Waits for the length of the clip before restoring the volume.
		yield return new WaitForSeconds (audioClip.length);
		audio.volume = oldVolume;
	}
	
	//Overload
	public static void PlayClipEnum(SoundClipEnum enumClip)
	{
		PlayClip (staticScript.GetClip(enumClip), 0f);
	}
	
	
	//Overload
	public static void PlayClipEnum(SoundClipEnum enumClip, float delay)
	{
		PlayClip (staticScript.GetClip(enumClip), delay);
	}
	
	//Overload
	public static void PlayClipEnum(SoundClipEnum enumClip, float delay, float newVolume)
	{
		newVolume *= sfxVolume / 10;
		PlayClip (staticScript.GetClip(enumClip), delay, newVolume);
	}
	
	//Overload
	public static void PlayClipEnum(SoundClipEnum enumClip, float delay, Transform parent)
	{
		PlayClip (staticScript.GetClip(enumClip), delay, parent);
	}
	
	//Overload
	public static void PlayClipEnum(SoundClipEnum enumClip, float delay, Transform parent, float newVolume)
	{
		int enumNum = (int)enumClip;
		// Same 5 second voice limit as in IEPlayClip, checked before the clip is loaded.
		if (enumNum >= 200)
		{
			if (staticScript.voiceReenableCountdown > 0f)
				return;
		}
        // For game versions up to 102 the clips numbered 49 to 99 are not played.
        if (GameManager.CurrentVersion <= 102 && (enumNum >= 49 && enumNum < 100))
        {
            return;
        }
		newVolume *= sfxVolume / 10;
		PlayClip (staticScript.GetClip(enumClip), delay, parent, newVolume);
	}
 	
	public static GameObject PlaySFXLoop (SoundClipEnum enumClip, float delay, string objectID)
	{
		GameObject loopPlayer = PlayClipLoop (enumClip, delay, objectID);
		staticScript.sfxLoopClipPlayers.Add (loopPlayer.transform);
		AudioSource aSource = loopPlayer.GetComponentInChildren<AudioSource>();
		// Overrides the music volume set by PlayClipLoop, so UpdateVolume can keep effect loops on
		// the effects volume.
		aSource.volume = sfxVolume / 10;
		return loopPlayer;
	}
	
	//true if looping, false if one time play
	public static GameObject PlayBGM (SoundClipEnum enumClip, float delay, string objectID, bool isLoop)
	{
		if (isLoop) 
		{
			GameObject loopPlayer = PlayClipLoop (enumClip, delay, objectID);
			staticScript.bgmClipPlayers.Add (loopPlayer.transform);
			AudioSource aSource = loopPlayer.GetComponentInChildren<AudioSource>();
			aSource.volume = bgmVolume / 10;
			return loopPlayer;
		} else{
			// A one-shot track plays on the camera at the music volume scaled by the effects setting,
			// since bgmVolume / 10 times sfxVolume / 10 is used.
			PlayClipEnum(enumClip, delay, CameraControl.ParentCamera.transform, bgmVolume / 10);
			return null;
		}
	}
	
	public static GameObject PlayClipLoop (SoundClipEnum enumClip, float delay, string objectID)
	{
		GameObject loopPlayer = null;
		for(int i = 0; i < staticScript.loopClipPlayers.Count; i ++)
		{
			// The last player with this ID and an AudioSource is reused; otherwise a new one is
			// made.
			if (staticScript.loopClipPlayers[i].name == objectID && staticScript.loopClipPlayers[i].GetComponentInChildren<AudioSource>() != null)
			{
				loopPlayer = staticScript.loopClipPlayers[i].gameObject;
			}
		}
		if(loopPlayer == null)
			loopPlayer = EffectManager.ShowEffect(GraphicalEffect.AudioLoopPlayer, staticScript.transform.position, 9999f);
		
		// Detached and kept across scene loads so the loop survives level changes.
		loopPlayer.transform.parent = null;
		//Don't destroy this
		DontDestroyOnLoad(loopPlayer);
		
		loopPlayer.name = objectID;
		AudioSource aSource = loopPlayer.GetComponentInChildren<AudioSource>();
		aSource.clip = staticScript.GetClip(enumClip);
		aSource.volume = bgmVolume / 10;
		
		staticScript.StartCoroutine (staticScript.IEPlayClipLoop(aSource, delay));
		// A reused player is added again, so the list can hold the same transform twice.
		staticScript.loopClipPlayers.Add (loopPlayer.transform);
		staticScript.audio.mute = false;
		return loopPlayer as GameObject;
	}
	
	private IEnumerator IEPlayClipLoop (AudioSource aSource, float delay)
	{
		//Delay
		yield return new WaitForSeconds(delay);
		
		// The source may be destroyed during the delay.
		if(aSource == null)
			yield break;
		
		aSource.Play ();
	}
	
	public static void StopLoopingClip (string objectID)
	{
		staticScript.ValidateClipPlayers();
		for(int i = 0; i < staticScript.loopClipPlayers.Count; i ++)
		{
			if (staticScript.loopClipPlayers[i].name == objectID)
			{
				// The player is stopped; if its clip is still cached, the cache slot is also
				// cleared so the clip reloads next time.
				int arrayIndex = Array.IndexOf(staticScript.audioClips, staticScript.loopClipPlayers[i].audio.clip);
				if(arrayIndex >= 0)
				{
					staticScript.audioClips[arrayIndex] = null;
				}
				staticScript.loopClipPlayers[i].audio.clip = null;
				EffectManager.HideImmediately(staticScript.loopClipPlayers[i].gameObject);
				staticScript.loopClipPlayers.RemoveAt(i);
				break;
			}
		}
	}
	
	public static void StopAllLoopingClip ()
	{
		staticScript.ValidateClipPlayers();
		// Walks backwards because entries are removed while iterating.
		for(int i = staticScript.loopClipPlayers.Count - 1; i >= 0; i --)
		{
			int arrayIndex = Array.IndexOf(staticScript.audioClips, staticScript.loopClipPlayers[i].audio.clip);
			if(arrayIndex >= 0)
			{
				staticScript.audioClips[arrayIndex] = null;
				staticScript.loopClipPlayers[i].audio.clip = null;
				EffectManager.HideImmediately(staticScript.loopClipPlayers[i].gameObject);
				staticScript.loopClipPlayers.RemoveAt(i);
			}
		}
	}
	
	private void ValidateClipPlayers()
	{
		for(int i = staticScript.loopClipPlayers.Count - 1; i >= 0; i --)
		{
			if(staticScript.loopClipPlayers[i] == null)
			{
				staticScript.loopClipPlayers.RemoveAt(i);
			}
		}
	}
	
	//Return the AudioClip from audioClips array in enum format
	//If the sound is invalid, it will be nulled and is reloaded
	private AudioClip GetClip(SoundClipEnum enumClip)
	{
		// Loads lazily by enum name from the folder that matches the range: Sounds/BGMs,
		// Sounds/Voices or Sounds. A missing asset stays null and is retried on each call.
		if(staticScript.audioClips[(int)enumClip] == null)
		{
			int enumNum = (int)enumClip;
			if(enumNum >= 100 && enumNum < 200)
			{
				staticScript.audioClips[(int)enumClip] = Resources.Load("Sounds/BGMs/"+enumClip.ToString()) as AudioClip;
			}
			else if(enumNum >= 200)
				staticScript.audioClips[(int)enumClip] = Resources.Load("Sounds/Voices/"+enumClip.ToString()) as AudioClip;
			else
				staticScript.audioClips[(int)enumClip] = Resources.Load("Sounds/"+enumClip.ToString()) as AudioClip;
		}
		
		return staticScript.audioClips[(int)enumClip];
	}
	
	//Return the length of AudioClip from audioClips array in enum format
	//If the sound is invalid, it will be nulled and is reloaded
	public static float GetClipLength(SoundClipEnum enumClip)
	{
		// Always loads from Sounds, so it only fills the cache for effect clips; a missing asset
		// throws on the length read.
		if(staticScript.audioClips[(int)enumClip] == null)
			staticScript.audioClips[(int)enumClip] = Resources.Load("Sounds/"+enumClip.ToString()) as AudioClip;
		
		return (float)staticScript.audioClips[(int)enumClip].length;
	}
	
	//Update Sound Volume
	public static void UpdateVolume()
	{
		if(staticScript.audio != null)
			staticScript.audio.volume = sfxVolume / 10;
		
		// Loop players that were destroyed are pruned here while volumes are reapplied.
		for(int i = staticScript.loopClipPlayers.Count - 1; i >= 0; i --)
		{
			if(staticScript.loopClipPlayers[i] != null && staticScript.loopClipPlayers[i].audio != null)
				staticScript.loopClipPlayers[i].audio.volume = bgmVolume / 10;
			else
				//Remove from list
				staticScript.loopClipPlayers.RemoveAt(i);
		}
		
		for(int i = staticScript.sfxLoopClipPlayers.Count - 1; i >= 0; i --)
		{
			if(staticScript.sfxLoopClipPlayers[i] != null && staticScript.sfxLoopClipPlayers[i].audio != null)
				staticScript.sfxLoopClipPlayers[i].audio.volume = sfxVolume / 10;
			else
				//Remove from list
				staticScript.sfxLoopClipPlayers.RemoveAt(i);
		}
	}
	
	//	******** Clip Player - Clip Creator-er ********
	
	//Create object consist of Audio Source & Destroy After Play
	private void CreateClipPlayer(bool isLoop)
	{
		if (isLoop) 
		{
			GameObject gObj = (GameObject)Instantiate(Resources.Load(loopPlayerPrefab));
			audioLoopPlayerObj.Add(gObj);
		} else {
			GameObject gObj = (GameObject)Instantiate(Resources.Load(oneShotPlayerPrefab));
			oneShotPlayerObj.Add(gObj);
		}
	}

	//Return the object consist of Audio Source & Destroy After Play
	private GameObject GetPlayer(bool isLoop)
	{
		GameObject playerObj = null;
		List<GameObject> playerList;
		if (isLoop) 
			playerList = audioLoopPlayerObj;
		else
			playerList = oneShotPlayerObj;
		
		int playerListCount = playerList.Count;
		
		for (int i = 0; i < playerListCount; i ++) 
		{
			if (playerList[i] != null) 
			{
				// A player above y 500 counts as free.
				if (playerList[i].transform.position.y > 500f)
				{
					playerObj = playerList[i];
					break;
				}
			} 
			else
			{
				playerList.RemoveAt(i);
				playerListCount = playerList.Count;
				// Steps back so the element that moved into slot i is not skipped.
				i --;
			}
		}
		
		if (!playerObj)
		{
			CreateClipPlayer(isLoop);			
			// The newly created player is the last entry in the list.
			playerObj = playerList[playerList.Count - 1];
		}

		if (playerObj) 
		{
			playerObj.SetActive(true);			
		}
		else
		{
			Debug.LogError("No object created");
		}
		
		return playerObj;
	}
}
