/*
 * Pools reusable game objects per GraphicalEffect value, so particle and audio effects are shown
 * by moving and reactivating existing instances rather than creating new ones. A static ShowEffect
 * call picks the effect's list with a switch. It reuses an instance parked above y = 500, or has
 * CreateSingleEffect load a new one from Resources, then places, activates and restarts it. Hiding
 * goes through HideImmediately, which parks the object at y = 1000 under the pool parent and
 * deactivates it, either at once or when an Update-driven countdown in hidingList expires. Every
 * static method works through the instance stored in Awake, which must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each value picks one pool list in the ShowEffect and CreateEffectPool switches and one prefab in
/// CreateSingleEffect. A new value needs a case in all three switches plus its own list field;
/// without them the default branches log an error instead of finding or creating an instance.
/// </summary>
public enum GraphicalEffect{
	BigLandMine,
	BigRocket,
	Burn,
	CannonBall,		//this is a plane with rocket on it
	BoomAirPlane,
	Cyclone,
	DustTrail,
	DustTrailLong,
	EnergyCharge,
	Freeze,
	Fuses,
	GlobalCannonBall,
	GlobalCold,
	GlobalHelicopter,
	GroundHit,
	GunSplashFX,
	HelicopterRocket,
	HitByCannonBall,
	HugeExplosion,
	IceBreath,
	IceBreathFx,
	IceSheet,
	JumpingCannonBall,
	JumpingMultyCannonBall,
	LazeBurn,
	LaserSignal,
	Laze,
	LazeDrop,
	LazeHoming,
	ModifierBox,
	MiniRocket,
	MissExplosion,
	ModifierBoxHit,
	OilSheet,
	ParticleRocket,
	Reflect,
	RocketHoming,
	RocketHomingSmall,
	RollingBomb,
	SandSplash,
	SingleHelixBase,
	SlowByIce,
	SnowBall,
	SnowBallExplode,
	Sparks,
	SpeedBoostFX,
	SplashDropWater,
	TrapRocket,
	WeaponsBarrel,
	WindHelix,
	ReserveControl,			// send enemy in a cage
	ClickSkillButton,
	DetectOfGun,
	AmmoGun,
	SparksGun,
	FakeBoxHit,
	DropBoxHit,
	HomingBoxHit,
	GlobalBoxHit,
	ImpactGround,
	MoneyGroup,
	FireBreath,
	FireBreathFX,
	/// <summary>
	/// Pooled in goldItemHitObj and instantiated from Common.pickupGoldPrefab; both show switches
	/// and CreateSingleEffect use that same list, which keeps lookups and creations in step.
	/// </summary>
	PunchText,
	AudioLoopPlayer,	// all audio sounds happend with rarely instantiating/destroying audio
						// allowed multiple sounds to be played due to the limit of audio source
	PickupGoldHit,
	FireWorksFX,
	DetectorDrop,
	AirplaneBombSignal,
	ResetCarEffect,
	WindRipples,
	HitEffectMiniMap,
	PumkinItemHit,
}

// this class is mainly used to reduce instantiating/destroying game objects in game play
// instead of that, just use the existing object and move it 
// all particle and audio sound effets must be managed by this class

public class EffectManager : MonoBehaviour {
	/// <summary>
	/// Set in Awake and read by every static method, so a call made before any EffectManager has
	/// awoken dereferences null. If several managers exist, the last one to run Awake receives all
	/// requests.
	/// </summary>
	private static EffectManager staticScript;
	/// <summary>
	/// Parent that every parked effect is reattached to in HideImmediately. Awake overwrites it
	/// with this object's own transform, so a value assigned in the inspector does not survive.
	/// </summary>
	public Transform effectPoolParent;
	
	/// <summary>
	/// Pending delayed hides: each entry pairs an effect object with the seconds it has left. Hide
	/// appends entries and Update counts them down and removes them. Entries are not merged, so an
	/// object queued twice is parked when the first of its countdowns runs out.
	/// </summary>
	private List<KeyValuePair<GameObject,float> > hidingList = new List<KeyValuePair<GameObject,float> >();
	
	/// <summary>
	/// Each pool list holds every instance created for one effect kind, parked or in use alike.
	/// Whether an instance is free is decided only by its height: ShowEffect reuses entries above y
	/// = 500, and HideImmediately parks them at y = 1000. An effect shown above y = 500 therefore
	/// also looks free to the scan.
	/// </summary>
	private List<GameObject> airplaneBombSignalEffectObj = new List<GameObject>();
	private List<GameObject> autohideEffectObject = new List<GameObject>();
	private List<GameObject> audioLoopPlayerObj = new List<GameObject>();
	private List<GameObject> burnObj = new List<GameObject>();
	private List<GameObject> clickSkillButtonObj = new List<GameObject>();
	
	private List<GameObject> cycloneObj = new List<GameObject>();
	private List<GameObject> dropBoxHitObj = new List<GameObject>();
	private List<GameObject> dustTrailObj = new List<GameObject>();
	private List<GameObject> dustTrailLongObj = new List<GameObject>();
	private List<GameObject> energyChargeObj = new List<GameObject>();
	
	private List<GameObject> fakeBoxHitObj = new List<GameObject>();
	private List<GameObject> freezeObj = new List<GameObject>();
	private List<GameObject> groundHitObj = new List<GameObject>();
	private List<GameObject> globalColdObj = new List<GameObject>();
	private List<GameObject> globalHelicopterObj = new List<GameObject>();
	
	private List<GameObject> gunSplashFXObj = new List<GameObject>();
	private List<GameObject> helicopterRocketObj = new List<GameObject>();
	private List<GameObject> hitByCannonBallObj = new List<GameObject>();
	private List<GameObject> homingBoxHitObj = new List<GameObject>();
	private List<GameObject> hugeExplosionObj = new List<GameObject>();
	
	private List<GameObject> iceBreathFxObj = new List<GameObject>();
	private List<GameObject> laserBurnObj = new List<GameObject>();
	private List<GameObject> laserSignalFxObj = new List<GameObject>();
	private List<GameObject> missExplosionFxObj = new List<GameObject>();
	private List<GameObject> modifierBoxFxObj = new List<GameObject>();
	
	private List<GameObject> oilSheetFxObj = new List<GameObject>();
	private List<GameObject> particleRocketFxObj = new List<GameObject>();
	private List<GameObject> reflectFxObj = new List<GameObject>();
	private List<GameObject> sandSplashFxObj = new List<GameObject>();
	private List<GameObject> singleHelixBaseFxObj = new List<GameObject>();
	
	private List<GameObject> snowBallExplodeFxObj = new List<GameObject>();	
	private List<GameObject> sparksFxObj = new List<GameObject>();
	private List<GameObject> slowByIceFxObj = new List<GameObject>();
	private List<GameObject> splashDropWater = new List<GameObject>();
	private List<GameObject> windHelixFxObj = new List<GameObject>();
	
	
	private List<GameObject> modifierBoxHitObj = new List<GameObject>();
	private List<GameObject>	speedBoostFXObj = new List<GameObject>();
	private List<GameObject> reserveControlObj = new List<GameObject>();
	private List<GameObject> sparksGunObj = new List<GameObject>();
	private List<GameObject> fireBreathFXObj = new List<GameObject>();
	
	private List<GameObject> globalBoxHitObj = new List<GameObject>();
	private List<GameObject> impactGroundObj = new List<GameObject>();
	private List<GameObject> moneyGroupObj = new List<GameObject>();
	private List<GameObject> goldItemHitObj = new List<GameObject>();
	private List<GameObject> pickupGoldHitObj = new List<GameObject>();
	
	private List<GameObject> fireWorksObj = new List<GameObject>();
	private List<GameObject> pickupPumkinHitObj = new List<GameObject>();
	private List<GameObject> resetCarObj = new List<GameObject>();
	private List<GameObject> windRipplesObj = new List<GameObject>();
	
	
	// while saving of gameobject instantiate
	// put the game object to the list
	private List<GameObject> ammoGunObj = new List<GameObject>();
	private List<GameObject> bigLandMineObj = new List<GameObject>();
	private List<GameObject> bigRocketObj = new List<GameObject>();
	private List<GameObject> cannonBallObj = new List<GameObject>();
	private List<GameObject> detectOfGunObj = new List<GameObject>();
	private List<GameObject> fireBreathObj = new List<GameObject>();
	
	private List<GameObject> fusesObj = new List<GameObject>();
	private List<GameObject> globalCannonBallObj = new List<GameObject>();
	private List<GameObject> iceBreathObj = new List<GameObject>();
	private List<GameObject> iceSheetObj = new List<GameObject>();
	private List<GameObject> jumpingBallObj = new List<GameObject>();
	
	private List<GameObject> jumpingMultiBallObj = new List<GameObject>();
	private List<GameObject> laserDropObj = new List<GameObject>();
	private List<GameObject> laserObj = new List<GameObject>();
	private List<GameObject> laserHomingObj = new List<GameObject>();
	private List<GameObject> rocketObj = new List<GameObject>();
	
	private List<GameObject> rocketHomingObj = new List<GameObject>();
	private List<GameObject> rocketHomingSmallObj = new List<GameObject>();
	private List<GameObject> rollingBombObj = new List<GameObject>();
	private List<GameObject> snowBallObj = new List<GameObject>();
	private List<GameObject> trapRocketObj = new List<GameObject>();
	
	private List<GameObject> weaponsBarrelObj = new List<GameObject>();
	private List<GameObject> detectorDropObj = new List<GameObject>();
	private List<GameObject> boomAirPlaneObj = new List<GameObject>();
	
	private List<GameObject> hitEffectMiniMapObj = new List<GameObject>();

	/// <summary>
	/// Registers this component as the target of all static calls and makes its own transform the
	/// pool parent, so parked effects gather under this object in the hierarchy.
	/// </summary>
	private void Awake(){
		effectPoolParent = transform;
		staticScript = this;
	}
	
	/// <summary>
	/// Drains hidingList once per frame using the frame's scaled deltaTime. Walking the list
	/// backward lets RemoveAt drop expired entries without shifting the ones still to be visited.
	/// </summary>
	private void Update(){
		float delta = Time.deltaTime;
		for( int i=hidingList.Count-1;i>=0;i-- ){
			// Example: an entry with 0.05 s left and a deltaTime of 0.02 becomes 0.03, then 0.01,
			// and on the third frame -0.01, when it is parked and removed. A delay of 2 s at 60
			// frames per second lasts about 120 frames.
			float t = hidingList[i].Value - delta;
			if(t<=0){
				HideImmediately(hidingList[i].Key);
				hidingList.RemoveAt(i);
			}else{
				// KeyValuePair is an immutable struct, so the reduced time is stored by writing a
				// new pair back into the same slot.
				hidingList[i] = new KeyValuePair<GameObject, float>(hidingList[i].Key,t);
			}
		}
	}
	
	/// <summary>
	/// Fire-and-forget variant: the effect appears only after delay seconds, and nothing is
	/// returned because the instance is not chosen until then. The coroutine runs on the manager,
	/// so it stops if the manager's GameObject is disabled or destroyed before the delay ends.
	/// </summary>
	public static void ShowEffectNoReturn(GraphicalEffect effect,Vector3 pos,float duration,float delay){
		staticScript.StartCoroutine( staticScript._ShowEffect(effect,delay,pos,duration) );
	}

	/// <summary>
	/// WaitForSeconds uses scaled time, so a time scale of 0 holds the effect back until time
	/// resumes. The show call then uses the default particleEndTime of 0.5.
	/// </summary>
	IEnumerator _ShowEffect( GraphicalEffect effect, float delay,Vector3 pos,float duration ){
		yield return new WaitForSeconds(delay);
		ShowEffect(effect,pos,duration);
	}
	/// <summary>
	/// Shows the effect with a 9999-second hide countdown, about 2.8 hours, so it stays up until
	/// the caller hides it. It also appends the instance to autohideEffectObject before returning
	/// it.
	/// </summary>
	public static GameObject ShowEffectAutoHide(GraphicalEffect effect,Vector3 pos ){

		GameObject obj = ShowEffect(effect,pos,9999,0.5f);
		staticScript.autohideEffectObject.Add(obj);
		return obj;
	}
	
	/// <summary>
	/// Convenience overload that fills particleEndTime with 0.5.
	/// </summary>
	public static GameObject ShowEffect(GraphicalEffect effect,Vector3 pos,float duration ){
		return ShowEffect(effect,pos,duration,0.5f);
	}
	
	/// <summary>
	/// Adds one new instance to the pool of the given effect, shows it at pos and schedules its
	/// hide the way ShowEffect does. Unlike ShowEffect it never looks for a parked instance, so
	/// every call grows the pool by one. Calling it with duration 0 leaves a freshly made instance
	/// already parked, ready for later ShowEffect calls.
	/// </summary>
	public static void CreateEffectPool(GraphicalEffect effect,Vector3 pos,float duration){
		GameObject fxObject = null;
		// Placeholder that each mapped case replaces with a reference to the manager's own pool
		// list, so CreateSingleEffect's additions are visible through listObj.
		List<GameObject> listObj = new List<GameObject>();

		switch(effect){
			case GraphicalEffect.AirplaneBombSignal:
				listObj = staticScript.airplaneBombSignalEffectObj;
				break;
			case GraphicalEffect.DustTrailLong:
				listObj = staticScript.dustTrailLongObj;
				break;
			case GraphicalEffect.GlobalHelicopter:
				listObj = staticScript.globalHelicopterObj;
				break;
			case GraphicalEffect.GroundHit:
				listObj = staticScript.groundHitObj;
				break;
			case GraphicalEffect.HelicopterRocket:
				listObj = staticScript.helicopterRocketObj;
				break;
			case GraphicalEffect.WindRipples:
				listObj = staticScript.windRipplesObj;
				break;
			case GraphicalEffect.AudioLoopPlayer:
				listObj = staticScript.audioLoopPlayerObj;
				break;
			case GraphicalEffect.BigLandMine:
				listObj = staticScript.bigLandMineObj;
				break;
			case GraphicalEffect.BigRocket:
				listObj = staticScript.bigRocketObj;
				break;
			case GraphicalEffect.Burn:
				listObj = staticScript.burnObj;
				break;
			case GraphicalEffect.CannonBall:
				listObj = staticScript.cannonBallObj;
				break;
			case GraphicalEffect.BoomAirPlane:
				listObj = staticScript.boomAirPlaneObj;
				break;
			case GraphicalEffect.Cyclone:
				listObj = staticScript.cycloneObj;
				break;
			case GraphicalEffect.DustTrail:
				listObj = staticScript.dustTrailObj;
				break;
			case GraphicalEffect.EnergyCharge:
				listObj = staticScript.energyChargeObj;
				break;
			case GraphicalEffect.Freeze:
				listObj = staticScript.freezeObj;
				break;
			case GraphicalEffect.Fuses:
				listObj = staticScript.fusesObj;
				break;
			case GraphicalEffect.GlobalCannonBall:
				listObj = staticScript.globalCannonBallObj;
				break;
			case GraphicalEffect.GlobalCold:
				listObj = staticScript.globalColdObj;
				break;
			case GraphicalEffect.GunSplashFX:
				listObj = staticScript.gunSplashFXObj;
				break;
			case GraphicalEffect.HitByCannonBall:
				listObj = staticScript.hitByCannonBallObj;
				break;
			case GraphicalEffect.HugeExplosion:
				listObj = staticScript.hugeExplosionObj;
				break;
			case GraphicalEffect.IceBreath:
				listObj = staticScript.iceBreathObj;
				break;
			case GraphicalEffect.IceBreathFx:
				listObj = staticScript.iceBreathFxObj;
				break;
			case GraphicalEffect.IceSheet:
				listObj = staticScript.iceSheetObj;
				break;
			case GraphicalEffect.JumpingCannonBall:
				listObj = staticScript.jumpingBallObj;
				break;
			case GraphicalEffect.JumpingMultyCannonBall:
				listObj = staticScript.jumpingMultiBallObj;
				break;
			case GraphicalEffect.LazeBurn:
				listObj = staticScript.laserBurnObj;
				break;
			case GraphicalEffect.LaserSignal:
				listObj = staticScript.laserSignalFxObj;
				break;
			case GraphicalEffect.Laze:
				listObj = staticScript.laserObj;
				break;
			case GraphicalEffect.LazeDrop:
				listObj = staticScript.laserDropObj;
				break;
			case GraphicalEffect.LazeHoming:
				listObj = staticScript.laserHomingObj;
				break;
			case GraphicalEffect.ModifierBox:
				listObj = staticScript.modifierBoxFxObj;
				break;
			case GraphicalEffect.MiniRocket:
				listObj = staticScript.rocketObj;
				break;
			case GraphicalEffect.MissExplosion:
				listObj = staticScript.missExplosionFxObj;
				break;
			case GraphicalEffect.ModifierBoxHit:
				listObj = staticScript.modifierBoxHitObj;
				break;
			case GraphicalEffect.OilSheet:
				listObj = staticScript.oilSheetFxObj;
				break;
			case GraphicalEffect.ParticleRocket:
				listObj = staticScript.particleRocketFxObj;
				break;
			case GraphicalEffect.Reflect:
				listObj = staticScript.reflectFxObj;
				break;
			case GraphicalEffect.RocketHoming:
				listObj = staticScript.rocketHomingObj;
				break;
			case GraphicalEffect.RocketHomingSmall:
				listObj = staticScript.rocketHomingSmallObj;
				break;
			case GraphicalEffect.RollingBomb:
				listObj = staticScript.rollingBombObj;
				break;
			case GraphicalEffect.SandSplash:
				listObj = staticScript.sandSplashFxObj;
				break;
			case GraphicalEffect.SingleHelixBase:
				listObj = staticScript.singleHelixBaseFxObj;
				break;
			case GraphicalEffect.SlowByIce:
				listObj = staticScript.slowByIceFxObj;
				break;
			case GraphicalEffect.SnowBall:
				listObj = staticScript.snowBallObj;
				break;
			case GraphicalEffect.SnowBallExplode:
				listObj = staticScript.snowBallExplodeFxObj;
				break;
			case GraphicalEffect.Sparks:
				listObj = staticScript.sparksFxObj;
				break;
			case GraphicalEffect.SpeedBoostFX:
				listObj = staticScript.speedBoostFXObj;
				break;
			case GraphicalEffect.SplashDropWater:
				listObj = staticScript.splashDropWater;
				break;
			case GraphicalEffect.TrapRocket:
				listObj = staticScript.trapRocketObj;
				break;
			case GraphicalEffect.WeaponsBarrel:
				listObj = staticScript.weaponsBarrelObj;
				break;
			case GraphicalEffect.WindHelix:
				listObj = staticScript.windHelixFxObj;
				break;
				
			case GraphicalEffect.ReserveControl:
				listObj = staticScript.reserveControlObj;
				break;
			case GraphicalEffect.ClickSkillButton:
				listObj = staticScript.clickSkillButtonObj;
				break;
			case GraphicalEffect.DetectOfGun:
				listObj = staticScript.detectOfGunObj;
				break;
			case GraphicalEffect.AmmoGun:
				listObj = staticScript.ammoGunObj;
				break;
			case GraphicalEffect.SparksGun:
				listObj = staticScript.sparksGunObj;
				break;
			case GraphicalEffect.FakeBoxHit:
				listObj = staticScript.fakeBoxHitObj;
				break;
			case GraphicalEffect.DropBoxHit:
				listObj = staticScript.dropBoxHitObj;
				break;
			case GraphicalEffect.HomingBoxHit:
				listObj = staticScript.homingBoxHitObj;
				break;
			case GraphicalEffect.GlobalBoxHit:
				listObj = staticScript.globalBoxHitObj;
				break;
			case GraphicalEffect.ImpactGround:
				listObj = staticScript.impactGroundObj;
				break;
			case GraphicalEffect.MoneyGroup:
				listObj = staticScript.moneyGroupObj;
				break;
			case GraphicalEffect.PunchText:
				listObj = staticScript.goldItemHitObj;
				break;
			case GraphicalEffect.PickupGoldHit:
				listObj = staticScript.pickupGoldHitObj;
				break;
			case GraphicalEffect.PumkinItemHit:
				listObj = staticScript.pickupPumkinHitObj;
				break;
			case GraphicalEffect.FireBreath:
				listObj = staticScript.fireBreathObj;
				break;
			case GraphicalEffect.FireBreathFX:
				listObj = staticScript.fireBreathFXObj;
				break;
			case GraphicalEffect.FireWorksFX:
				listObj = staticScript.fireWorksObj;
				break;
			case GraphicalEffect.DetectorDrop:
				listObj = staticScript.detectorDropObj;
				break;
			case GraphicalEffect.ResetCarEffect:
				listObj = staticScript.resetCarObj;
				break;
			case GraphicalEffect.HitEffectMiniMap:
				listObj = staticScript.hitEffectMiniMapObj;
				break;
			default:
				Debug.LogError(effect.ToString() + " is not called");
				break;
		}
		

		// fxObject is still null here, so creation always runs. The second CreateSingleEffect call
		// runs only if the first left the selected list empty.
		if( !fxObject ){
			staticScript.CreateSingleEffect(effect);
			if (listObj.Count==0){
				staticScript.CreateSingleEffect(effect);
			}
				
			// CreateSingleEffect appends to the end of this same list, so the last element is the
			// instance just created.
			fxObject = listObj[ listObj.Count-1 ];
		}
		
		if(fxObject){
			fxObject.transform.position = pos;
			fxObject.SetActive(true);
			ParticleSystem[] parts = fxObject.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem part in parts){
				part.enableEmission = true;
				part.Play();
			}
			
			ParticleEmitter[] emitterParts = fxObject.GetComponentsInChildren<ParticleEmitter>();
			foreach(ParticleEmitter part in emitterParts){
				part.Emit();
			}
			
			if( duration > 0 ){
				// The particleEndTime passed here is always 0.5; this method has no parameter for
				// it.
				Hide(fxObject,duration,0.5f);
			}else{
				HideImmediately(fxObject);	
			}
		}else{
			Debug.LogError("No object created");
		}
	}

	/// <summary>
	/// Core lookup-or-create path that every other show method ends in. It selects the pool list
	/// for effect, reuses the first live instance parked above y = 500 or creates one if none is
	/// free, then positions, activates and restarts it. When duration &gt; 0 it queues a timed
	/// hide; when duration &lt;= 0 it parks the object again before returning.
	/// </summary>
	public static GameObject ShowEffect(GraphicalEffect effect,Vector3 pos,float duration,float particleEndTime){
		GameObject fxObject = null;
		
		List<GameObject> listObj = new List<GameObject>();
		
		switch(effect){
			case GraphicalEffect.AirplaneBombSignal:
				listObj = staticScript.airplaneBombSignalEffectObj;
				break;
			case GraphicalEffect.AudioLoopPlayer:
				listObj = staticScript.audioLoopPlayerObj;
				break;
			case GraphicalEffect.BigLandMine:
				listObj = staticScript.bigLandMineObj;
				break;
			case GraphicalEffect.BigRocket:
				listObj = staticScript.bigRocketObj;
				break;
			case GraphicalEffect.Burn:
				listObj = staticScript.burnObj;
				break;
			case GraphicalEffect.CannonBall:
				listObj = staticScript.cannonBallObj;
				break;
			case GraphicalEffect.BoomAirPlane:
				listObj = staticScript.boomAirPlaneObj;
				break;
			case GraphicalEffect.Cyclone:
				listObj = staticScript.cycloneObj;
				break;
			case GraphicalEffect.DustTrail:
				listObj = staticScript.dustTrailObj;
				break;
			case GraphicalEffect.DustTrailLong:
				listObj = staticScript.dustTrailLongObj;
				break;
			case GraphicalEffect.EnergyCharge:
				listObj = staticScript.energyChargeObj;
				break;
			case GraphicalEffect.Freeze:
				listObj = staticScript.freezeObj;
				break;
			case GraphicalEffect.Fuses:
				listObj = staticScript.fusesObj;
				break;
			case GraphicalEffect.GlobalCannonBall:
				listObj = staticScript.globalCannonBallObj;
				break;
			case GraphicalEffect.GlobalCold:
				listObj = staticScript.globalColdObj;
				break;
			case GraphicalEffect.GlobalHelicopter:
				listObj = staticScript.globalHelicopterObj;
				break;
			case GraphicalEffect.GroundHit:
				listObj = staticScript.groundHitObj;
				break;
			case GraphicalEffect.GunSplashFX:
				listObj = staticScript.gunSplashFXObj;
				break;
			case GraphicalEffect.HelicopterRocket:
				listObj = staticScript.helicopterRocketObj;
				break;
			case GraphicalEffect.HitByCannonBall:
				listObj = staticScript.hitByCannonBallObj;
				break;
			case GraphicalEffect.HugeExplosion:
				listObj = staticScript.hugeExplosionObj;
				break;
			case GraphicalEffect.IceBreath:
				listObj = staticScript.iceBreathObj;
				break;
			case GraphicalEffect.IceBreathFx:
				listObj = staticScript.iceBreathFxObj;
				break;
			case GraphicalEffect.IceSheet:
				listObj = staticScript.iceSheetObj;
				break;
			case GraphicalEffect.JumpingCannonBall:
				listObj = staticScript.jumpingBallObj;
				break;
			case GraphicalEffect.JumpingMultyCannonBall:
				listObj = staticScript.jumpingMultiBallObj;
				break;
			case GraphicalEffect.LazeBurn:
				listObj = staticScript.laserBurnObj;
				break;
			case GraphicalEffect.LaserSignal:
				listObj = staticScript.laserSignalFxObj;
				break;
			case GraphicalEffect.Laze:
				listObj = staticScript.laserObj;
				break;
			case GraphicalEffect.LazeDrop:
				listObj = staticScript.laserDropObj;
				break;
			case GraphicalEffect.LazeHoming:
				listObj = staticScript.laserHomingObj;
				break;
			case GraphicalEffect.ModifierBox:
				listObj = staticScript.modifierBoxFxObj;
				break;
			case GraphicalEffect.MiniRocket:
				listObj = staticScript.rocketObj;
				break;
			case GraphicalEffect.MissExplosion:
				listObj = staticScript.missExplosionFxObj;
				break;
			case GraphicalEffect.ModifierBoxHit:
				listObj = staticScript.modifierBoxHitObj;
				break;
			case GraphicalEffect.OilSheet:
				listObj = staticScript.oilSheetFxObj;
				break;
			case GraphicalEffect.ParticleRocket:
				listObj = staticScript.particleRocketFxObj;
				break;
			case GraphicalEffect.Reflect:
				listObj = staticScript.reflectFxObj;
				break;
			case GraphicalEffect.RocketHoming:
				listObj = staticScript.rocketHomingObj;
				break;
			case GraphicalEffect.RocketHomingSmall:
				listObj = staticScript.rocketHomingSmallObj;
				break;
			case GraphicalEffect.RollingBomb:
				listObj = staticScript.rollingBombObj;
				break;
			case GraphicalEffect.SandSplash:
				listObj = staticScript.sandSplashFxObj;
				break;
			case GraphicalEffect.SingleHelixBase:
				listObj = staticScript.singleHelixBaseFxObj;
				break;
			case GraphicalEffect.SlowByIce:
				listObj = staticScript.slowByIceFxObj;
				break;
			case GraphicalEffect.SnowBall:
				listObj = staticScript.snowBallObj;
				break;
			case GraphicalEffect.SnowBallExplode:
				listObj = staticScript.snowBallExplodeFxObj;
				break;
			case GraphicalEffect.Sparks:
				listObj = staticScript.sparksFxObj;
				break;
			case GraphicalEffect.SpeedBoostFX:
				listObj = staticScript.speedBoostFXObj;
				break;
			case GraphicalEffect.SplashDropWater:
				listObj = staticScript.splashDropWater;
				break;
			case GraphicalEffect.TrapRocket:
				listObj = staticScript.trapRocketObj;
				break;
			case GraphicalEffect.WeaponsBarrel:
				listObj = staticScript.weaponsBarrelObj;
				break;
			case GraphicalEffect.WindHelix:
				listObj = staticScript.windHelixFxObj;
				break;
				
			case GraphicalEffect.ReserveControl:
				listObj = staticScript.reserveControlObj;
				break;
			case GraphicalEffect.ClickSkillButton:
				listObj = staticScript.clickSkillButtonObj;
				break;
			case GraphicalEffect.DetectOfGun:
				listObj = staticScript.detectOfGunObj;
				break;
			case GraphicalEffect.AmmoGun:
				listObj = staticScript.ammoGunObj;
				break;
			case GraphicalEffect.SparksGun:
				listObj = staticScript.sparksGunObj;
				break;
			case GraphicalEffect.FakeBoxHit:
				listObj = staticScript.fakeBoxHitObj;
				break;
			case GraphicalEffect.DropBoxHit:
				listObj = staticScript.dropBoxHitObj;
				break;
			case GraphicalEffect.HomingBoxHit:
				listObj = staticScript.homingBoxHitObj;
				break;
			case GraphicalEffect.GlobalBoxHit:
				listObj = staticScript.globalBoxHitObj;
				break;
			case GraphicalEffect.ImpactGround:
				listObj = staticScript.impactGroundObj;
				break;
			case GraphicalEffect.MoneyGroup:
				listObj = staticScript.moneyGroupObj;
				break;
			case GraphicalEffect.PunchText:
				listObj = staticScript.goldItemHitObj;
				break;
			case GraphicalEffect.PickupGoldHit:
				listObj = staticScript.pickupGoldHitObj;
				break;
			case GraphicalEffect.PumkinItemHit:
				listObj = staticScript.pickupPumkinHitObj;
				break;
			case GraphicalEffect.FireBreath:
				listObj = staticScript.fireBreathObj;
				break;
			case GraphicalEffect.FireBreathFX:
				listObj = staticScript.fireBreathFXObj;
				break;
			case GraphicalEffect.FireWorksFX:
				listObj = staticScript.fireWorksObj;
				break;
			case GraphicalEffect.DetectorDrop:
				listObj = staticScript.detectorDropObj;
				break;
			case GraphicalEffect.ResetCarEffect:
				listObj = staticScript.resetCarObj;
				break;
			case GraphicalEffect.WindRipples:
				listObj = staticScript.windRipplesObj;
				break;
			case GraphicalEffect.HitEffectMiniMap:
				listObj = staticScript.hitEffectMiniMapObj;
				break;
			default:
				Debug.LogError(effect.ToString() + " is not called");
				break;
		}
		

		// Linear scan from the front. Destroyed entries, which Unity reports as equal to null, are
		// removed in place, and the first entry parked above y = 500 is taken. Example: for
		// [destroyed, B at y 1000], index 0 is removed, i drops to 1, j returns to 0, and B is
		// chosen.
		for (int i = listObj.Count, j=0; j<i; j++)
		{
			if(listObj[j]!=null){
				// Parked objects sit at y = 1000, so any entry above 500 is treated as free
				// regardless of whether it is active.
				if(listObj[j].transform.position.y > 500){
					
					fxObject = listObj[j];
					break;
				}
			}
			else{
				// Decrementing both i and j after RemoveAt keeps the loop bound equal to the
				// shrunken count and revisits the index that the next entry has just moved into.
				listObj.RemoveAt(j);
				i--;
				j--;
			}
			
		}
		// No free instance was found, so this pool grows. The new object arrives parked and
		// inactive and is reactivated below.
		if( !fxObject ){
			staticScript.CreateSingleEffect(effect);
			if (listObj.Count==0){
				staticScript.CreateSingleEffect(effect);
			}
			
			fxObject = listObj[ listObj.Count-1 ];
		}
		
		if(fxObject){
			// Setting the world position moves the object below the free threshold, which marks it
			// as in use for later scans.
			fxObject.transform.position = pos;
			// Activation must come before the component searches, because GetComponentsInChildren
			// skips inactive objects by default.
			fxObject.SetActive(true);
			ParticleSystem[] parts = fxObject.GetComponentsInChildren<ParticleSystem>();
			foreach(ParticleSystem part in parts){
				// Emission is re-enabled before Play, so a reused system whose emission was left
				// off still emits, and Play restarts it at the new position.
				part.enableEmission = true;
				part.Play();
			}
			
			// Legacy ParticleEmitter components get a single burst through Emit(), which uses each
			// emitter's configured emission amount.
			ParticleEmitter[] emitterParts = fxObject.GetComponentsInChildren<ParticleEmitter>();
			foreach(ParticleEmitter part in emitterParts){
				part.Emit();
			}
			
			// Example: duration 2 queues a 2 s countdown in hidingList; duration 0 or a negative
			// value parks the object before this method returns.
			if( duration > 0 ){
				Hide(fxObject,duration,particleEndTime);
			}else{
				HideImmediately(fxObject);	
			}
		}else{
			Debug.LogError("No object created");
		}
		// When duration <= 0 this is an already parked object. A caller holding any returned
		// reference must allow for a later ShowEffect reusing it once it is back above y = 500.
		return fxObject;
	}
	
	/// <summary>
	/// Shortest form: shows the effect for 2 seconds with the default particleEndTime of 0.5.
	/// </summary>
	public static GameObject ShowEffect(GraphicalEffect effect,Vector3 pos){
		return ShowEffect(effect,pos,2);
	}
	
	/// <summary>
	/// Parks an effect: it reparents the object to the pool parent, moves it to y = 1000 and
	/// deactivates it. The height is what makes ShowEffect treat it as free again, so any object
	/// passed here becomes eligible for reuse. A null or destroyed object is ignored.
	/// </summary>
	public static void HideImmediately(GameObject fxObject){
		if(fxObject==null){
			return;
		}
		
		// Logs IceBreath objects, but not their FX variants, as they are parked. This only writes
		// to the console.
		if(fxObject.name.Contains("IceBreath") && !fxObject.name.Contains("FX")){
			Debug.Log("Hide " + fxObject.name);
		}
		
		// Reparenting first detaches an effect that was attached to another object, so later
		// movement of that object cannot drag it down from the parking height, and destroying that
		// object does not destroy the pooled effect.
		fxObject.transform.parent = staticScript.effectPoolParent;
		// Vector3.up * 1000 is (0, 1000, 0), so x and z are reset to zero as well.
		fxObject.transform.position = Vector3.up*1000;
		fxObject.SetActive(false);
	}
	
	/// <summary>
	/// Queues fxObject to be parked after delay seconds of scaled game time, with Update doing the
	/// countdown. A null object is logged as an error and nothing is queued. The object is not
	/// checked against hidingList, so repeated calls add repeated entries.
	/// </summary>
	public static void Hide(GameObject fxObject,float delay){
		string name = fxObject != null ? fxObject.name : "Effect object";
		if(fxObject==null){
			Debug.LogError(name + " is null");
			return;
		}

		staticScript.hidingList.Add(new KeyValuePair<GameObject,float>(fxObject,delay));
	}
	/// <summary>
	/// Forwards to the two-argument Hide with the same object and delay.
	/// </summary>
	public static void Hide(GameObject fxObject,float delay,float particleEndTime){
		Hide(fxObject,delay);
	}
	

	
	/// <summary>
	/// Loads the prefab for one effect from Resources, instantiates it, appends it to that effect's
	/// pool list and parks it at once. The list used here must match the list the show switches
	/// select for the same effect, because ShowEffect and CreateEffectPool read the new instance
	/// back as the last element of their list.
	/// </summary>
	private void CreateSingleEffect(GraphicalEffect effectName){
		GameObject fxObject=null;
		switch(effectName){
			case GraphicalEffect.AirplaneBombSignal:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.airplaneBombSignalPrefab));
				airplaneBombSignalEffectObj.Add(fxObject);
				break;
			case GraphicalEffect.BigLandMine:
				// BigLandMine, IceSheet, LazeDrop and WeaponsBarrel choose their prefab by
				// GameManager.CurrentVersion. Above 102, for example 103, the plain prefab
				// constant is used; at 102 or below the constant with the 102 suffix is used. Both
				// variants go into the same pool list.
				if( GameManager.CurrentVersion > 102){
					fxObject = (GameObject)Instantiate(Resources.Load(Common.bigLandMinePrefab));
				}else{
					fxObject = (GameObject)Instantiate(Resources.Load(Common.bigLandMine102Prefab));
				}
				bigLandMineObj.Add(fxObject);
				break;
			case GraphicalEffect.BigRocket:
				fxObject = (GameObject) Instantiate(Resources.Load(Common.bigRocketPrefab) );
				bigRocketObj.Add(fxObject);
				break;
			case GraphicalEffect.Burn:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.burnFxPrefab));
				burnObj.Add(fxObject);
				break;
			case GraphicalEffect.CannonBall:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.cannonBallPrefab));
				cannonBallObj.Add(fxObject);
				break;
			case GraphicalEffect.BoomAirPlane:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.boomAirPlanePrefab));
				boomAirPlaneObj.Add(fxObject);
				break;
			case GraphicalEffect.Cyclone:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.cyclonePrefab));
				cycloneObj.Add(fxObject);
				break;
			case GraphicalEffect.DustTrail:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.dustTrailPrefab));
				dustTrailObj.Add(fxObject);
				break;
			case GraphicalEffect.DustTrailLong:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.dustTrailLongPrefab));
				dustTrailLongObj.Add(fxObject);
				break;
			case GraphicalEffect.Freeze:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.freezePrefab));
				freezeObj.Add(fxObject);
				break;
			case GraphicalEffect.GlobalCannonBall:
				fxObject = (GameObject)Instantiate(Resources.Load (Common.globalCannonBallPrefab));
				globalCannonBallObj.Add(fxObject);
				break;
			case GraphicalEffect.GlobalCold:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.globalColdPrefab));
				globalColdObj.Add(fxObject);
				break;
			case GraphicalEffect.GlobalHelicopter:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.globalHelicopterPrefab));
				globalHelicopterObj.Add(fxObject);
				break;
			case GraphicalEffect.GroundHit:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.groundHitPrefab));
				groundHitObj.Add(fxObject);
				break;
			case GraphicalEffect.GunSplashFX:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.gunSplashFXPrefab));
				gunSplashFXObj.Add(fxObject);
				break;
			case GraphicalEffect.HelicopterRocket:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.helicopterRocketPrefab));
				helicopterRocketObj.Add(fxObject);
				break;
			case GraphicalEffect.HitByCannonBall:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.hitByCannonBallPrefab));
				hitByCannonBallObj.Add(fxObject);
				break;
			case GraphicalEffect.HugeExplosion:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.hugeExplosionPrefab));
				hugeExplosionObj.Add(fxObject);
				break;
			case GraphicalEffect.IceBreath:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.iceBreathPrefab));
				iceBreathObj.Add(fxObject);
				break;
			case GraphicalEffect.IceBreathFx:
				fxObject = (GameObject) Instantiate( Resources.Load(Common.iceBreathFxPrefab) );
				iceBreathFxObj.Add(fxObject);
				break;
			case GraphicalEffect.IceSheet:
				if( GameManager.CurrentVersion > 102){
					fxObject = (GameObject)Instantiate(Resources.Load(Common.iceSheetPrefab));
				}else{
					fxObject = (GameObject)Instantiate(Resources.Load(Common.iceSheet102Prefab));
				}
				iceSheetObj.Add(fxObject);
				break;
			case GraphicalEffect.JumpingCannonBall:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.jumpingBallPrefab));
				jumpingBallObj.Add(fxObject);
				break;
			case GraphicalEffect.LazeBurn:
				fxObject =(GameObject)Instantiate(Resources.Load(Common.laserBurnFxPrefab));
				laserBurnObj.Add(fxObject);
				break;
			case GraphicalEffect.LaserSignal:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.laserSignalFxPrefab));
				laserSignalFxObj.Add(fxObject);
				break;
			case GraphicalEffect.Laze:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.laserPrefab));
				laserObj.Add(fxObject);
				break;
			case GraphicalEffect.MissExplosion:
				fxObject = (GameObject) Instantiate(Resources.Load(Common.missExplosionFxPrefab) );
				missExplosionFxObj.Add(fxObject);
				break;
			case GraphicalEffect.ModifierBox:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.modifierBoxPrefab));
				modifierBoxFxObj.Add(fxObject);
				break;
			case GraphicalEffect.OilSheet:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.oilSheetFxPrefab));
				oilSheetFxObj.Add(fxObject);
				break;
			case GraphicalEffect.MiniRocket:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.rocketPrefab));
				rocketObj.Add(fxObject);
				break;
			case GraphicalEffect.Reflect:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.reflectFxPrefab));
				reflectFxObj.Add(fxObject);
				break;
			case GraphicalEffect.RollingBomb:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.rollingBombPrefab));
				rollingBombObj.Add(fxObject);
				break;
			case GraphicalEffect.SandSplash:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.sandSplashFxPrefab));
				sandSplashFxObj.Add(fxObject);
				break;
			case GraphicalEffect.SingleHelixBase:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.singleHelixBaseFxPrefab));
				singleHelixBaseFxObj.Add(fxObject);
				break;
			case GraphicalEffect.SlowByIce:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.slowByIceFxPrefab));
				slowByIceFxObj.Add(fxObject);
				break;
			case GraphicalEffect.SnowBall:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.snowBallPrefab));
				snowBallObj.Add(fxObject);
				break;
			case GraphicalEffect.SnowBallExplode:
				fxObject = (GameObject) Instantiate( Resources.Load(Common.snowBallExplodePrefab) );
				snowBallExplodeFxObj.Add(fxObject);
				break;
			case GraphicalEffect.Sparks:
				fxObject = (GameObject) Instantiate( Resources.Load(Common.sparksFxPrefab) );
				sparksFxObj.Add(fxObject);
				break;
			case GraphicalEffect.SpeedBoostFX:
				fxObject = (GameObject)Instantiate( Resources.Load (Common.speedBoostFXPrefab) );
				speedBoostFXObj.Add(fxObject);
				break;
			case GraphicalEffect.LazeDrop:
				if(GameManager.CurrentVersion > 102){
					fxObject = (GameObject)Instantiate(Resources.Load(Common.laserDropPrefab));
				}else{
					fxObject = (GameObject)Instantiate(Resources.Load(Common.laserDrop102Prefab));
				}
				laserDropObj.Add(fxObject);
				break;
			case GraphicalEffect.LazeHoming:
				fxObject = (GameObject) Instantiate( Resources.Load(Common.laserHomingPrefab) );
				laserHomingObj.Add(fxObject);
				break;
			case GraphicalEffect.EnergyCharge:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.energyChargePrefab));
				energyChargeObj.Add(fxObject);
				break;
			case GraphicalEffect.Fuses:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.fusesPrefab));
				fusesObj.Add(fxObject);
				break;
			case GraphicalEffect.SplashDropWater:
				fxObject = (GameObject) Instantiate( Resources.Load(Common.splashDropWater) );
				splashDropWater.Add(fxObject);
				break;
			case GraphicalEffect.JumpingMultyCannonBall:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.jumpingMultiBallPrefab));
				jumpingMultiBallObj.Add(fxObject);
				break;
			case GraphicalEffect.WeaponsBarrel:
				if(GameManager.CurrentVersion > 102){
					fxObject = (GameObject)Instantiate(Resources.Load(Common.weaponsBarrelPrefab));
				}else{
					fxObject = (GameObject)Instantiate(Resources.Load(Common.weaponsBarrel102Prefab));
				}
				weaponsBarrelObj.Add(fxObject);
				break;
			case GraphicalEffect.WindHelix:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.windHelixPrefabPath));
				windHelixFxObj.Add(fxObject);
				break;
			case GraphicalEffect.WindRipples:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.windRipplesFXPrefab));
				windRipplesObj.Add(fxObject);
				break;
			case GraphicalEffect.RocketHoming:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.rocketHomingPrefab));
				rocketHomingObj.Add(fxObject);
				break;
			case GraphicalEffect.RocketHomingSmall:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.rocketHomingSmallPrefab));
				rocketHomingSmallObj.Add(fxObject);
				break;
			// The audio pool loads its prefab from Common.audioSourcePrefabPath, and its instances
			// are parked and reused like the particle effects.
			case GraphicalEffect.AudioLoopPlayer:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.audioSourcePrefabPath));
				audioLoopPlayerObj.Add(fxObject);
				break;
			case GraphicalEffect.TrapRocket:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.trapRocketPrefab));
				trapRocketObj.Add(fxObject);
				break;
			case GraphicalEffect.ModifierBoxHit:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.modifierBoxHitPrefab));
				modifierBoxHitObj.Add(fxObject);
				break;
				
			case GraphicalEffect.ParticleRocket:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.particleRocketPrefab));
				particleRocketFxObj.Add(fxObject);
				break;
				
			case GraphicalEffect.ReserveControl:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.reserveControlPrefab));
				reserveControlObj.Add(fxObject);
				break;
			case GraphicalEffect.ClickSkillButton:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.clickSkillButtonPrefab));
				clickSkillButtonObj.Add(fxObject);
				break;
			case GraphicalEffect.DetectOfGun:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.detectOfGunPrefab));
				detectOfGunObj.Add(fxObject);
				break;
			case GraphicalEffect.AmmoGun:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.ammoGunPrefab));
				ammoGunObj.Add(fxObject);
				break;
			case GraphicalEffect.SparksGun:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.sparksGunPrefab));
				sparksGunObj.Add(fxObject);
				break;
			case GraphicalEffect.FakeBoxHit:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.fakeBoxHitPrefab));
				fakeBoxHitObj.Add(fxObject);
				break;
			case GraphicalEffect.DropBoxHit:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.dropBoxHitPrefab));
				dropBoxHitObj.Add(fxObject);
				break;
			case GraphicalEffect.HomingBoxHit:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.homingBoxHitPrefab));
				homingBoxHitObj.Add(fxObject);
				break;
			case GraphicalEffect.GlobalBoxHit:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.globalBoxHitPrefab));
				globalBoxHitObj.Add(fxObject);
				break;
			case GraphicalEffect.ImpactGround:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.impactGroundPrefab));
				impactGroundObj.Add(fxObject);
				break;
			case GraphicalEffect.MoneyGroup:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.moneyGroupPrefab));
				moneyGroupObj.Add(fxObject);
				break;
			case GraphicalEffect.PunchText:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.pickupGoldPrefab));
				goldItemHitObj.Add(fxObject);
				break;
			case GraphicalEffect.PumkinItemHit:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.pickupPumkinPrefab));
				pickupPumkinHitObj.Add(fxObject);
				break;
			case GraphicalEffect.PickupGoldHit:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.pickupGoldHitPrefab));
				pickupGoldHitObj.Add(fxObject);
				break;
			case GraphicalEffect.FireBreath:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.fireBreathPrefab));
				fireBreathObj.Add(fxObject);
				break;
			case GraphicalEffect.FireBreathFX:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.fireBreathFXPrefab));
				fireBreathFXObj.Add(fxObject);
				break;
			case GraphicalEffect.FireWorksFX:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.fireWorksFXPrefab));
				fireWorksObj.Add(fxObject);
				break;
			case GraphicalEffect.DetectorDrop:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.detectorDropPrefab));
				detectorDropObj.Add(fxObject);
				break;
			case GraphicalEffect.ResetCarEffect:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.resetEffectPrefab));
				resetCarObj.Add(fxObject);
				break;
			case GraphicalEffect.HitEffectMiniMap:
				fxObject = (GameObject)Instantiate(Resources.Load(Common.hitEffectPrefab));
				hitEffectMiniMapObj.Add(fxObject);
				break;
			// Unmapped values log here and leave fxObject null. HideImmediately then returns
			// without doing anything, and nothing is added to any list.
			default:
				Debug.LogError(effectName.ToString() + " was not created");
				break;
		}
		// Parking each new instance right away gives it the y = 1000 free marker and deactivates
		// it, so it stays invisible until a show call activates it.
		HideImmediately(fxObject);
	}
}
