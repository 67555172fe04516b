/*
 * Base for per-vehicle transform scripts attached to a car. Unity's Update forwards Time.deltaTime
 * to the overridable _Update. The other virtuals give defaults for subclasses to override:
 * transforms only refresh engine sound with 0.1, gun and turning are allowed, the model counts as
 * not visible, and no crash, accel, start or engine sound is used.
 */
using UnityEngine;

public class BaseTransformer : MonoBehaviour
{
	public Car carScript;
	
	void Start()
	{
	}

	void Update()
	{
		_Update(Time.deltaTime);
	}
	
	protected virtual void _Update(float deltaTime)
	{
	}

	public virtual void TransformToTank()
	{
		this.carScript.UpdateEngineSound(0.1f);
	}
	
	public virtual void TransformToRobot()
	{
		this.carScript.UpdateEngineSound(0.1f);
	}
	
	public virtual bool CanLaunchGun()
	{
		return true;
	}

	public virtual bool CanTurn()
	{
		return true;
	}
	
	public virtual bool isRendering() 
	{ 
		return false;
	}
	
	public virtual void OnReset()
	{ 
	}
	
	public virtual bool ShouldUseTransformerCrashSound()
	{
		return false;
	}
	public virtual void PlayCarCrashSound(float volume)
	{
	} 
	public virtual bool HasEngineAccelSound()
	{
		return false;
	}
	
	public virtual SoundClipEnum EngineAccelSound()
	{
		return SoundClipEnum.nosound;
	}

	public virtual bool HasEngineStartSound()
	{
		return false;
	}
	
	public virtual SoundClipEnum EngineStartSound()
	{
		return SoundClipEnum.nosound;
	}
	
	public virtual bool HasEngineSound()
	{
		return false;
	}

	public virtual SoundClipEnum EngineSound()
	{
		return SoundClipEnum.nosound;
	}
}
