/*
 * Drives a pickup box whose look follows its type. When a car triggers it as a trap, it either
 * launches a rocket back at that car or gives that car a timed control ailment. Awake sorts the
 * box's child materials into plain, particle and spring groups and loads the shared textures once
 * for all boxes. SetBoxType then writes the matching textures into those groups, so it relies on
 * Awake having run first. LaunchTrap picks one of the two outcomes, hides the box through
 * TrackManager and, for the local car in a connected game, reports the outcome to
 * NetworkControllerManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ModifierBox : MonoBehaviour {
	
	public ModifierBoxType type;
	
	private Renderer	myRender;
	private Transform	myTransform;
	
	/// <summary>
	/// Set by TrapingRocket and cleared by _Trap once the rocket is launched, so it stays true
	/// through the 0.1-second wait in between.
	/// </summary>
	public bool isTraping	=	false;//is calculating rocket trap?
	
	private Material	springMaterial;
	
	/// <summary>
	/// Static, so every box shares one set of loaded assets; InitTexture fills them the first time
	/// any box wakes.
	/// </summary>
	private static Texture	dropTexture		=	null;
	private static Texture	homingTexture	=	null;
	private static Texture	globalTexture	=	null;
	private static Texture	randomTexture	=	null;
	private static Texture	gunTexture		=	null;
	private static Texture	nitroTexture	=	null;
	
	private static Texture	dropParticleTexture		=	null;
	private static Texture	homingParticleTexture	=	null;
	private static Texture	globalParticleTexture	=	null;
	private static Texture	randomParticleTexture	=	null;
	private static Texture	gunParticleTexture		=	null;
	private static Texture	nitroParticleTexture	=	null;
	
	private static Material	dropSpringMaterial		=	null;
	private static Material	homingSpringMaterial	=	null;
	private static Material	globalSpringMaterial	=	null;
	private static Material	randomSpringMaterial	=	null;
	private static Material	gunSpringMaterial		=	null;
	private static Material	nitroSpringMaterial		=	null;
	
	private static bool		isTextureLoaded		=	false;
	
	/// <summary>
	/// Material instances of child renderers tagged ModifierBoxTex, whose textures SetBoxType
	/// swaps. Tagged particle renderers are kept in the second list because they take the particle
	/// textures instead.
	/// </summary>
	private	List<Material>	typeMaterials			=	new List<Material>();
	private List<Material>	typeParticleMaterials	=	new List<Material>();
	
	public void Awake()
	{
		myTransform	=	transform;
		myRender	=	renderer;

		//Modiffier list are like a Car, Effect1, Effect2
		Renderer[] RendererList	=	transform.GetComponentsInChildren<Renderer>();
		
		// GetComponentsInChildren also returns this object's own renderer. If several renderers
		// carry the spring tag, springMaterial keeps only the last one found.
		for (int i = 0; i < RendererList.Length; i++)
		{			
			if (RendererList[i].tag	== "ModifierBoxTex")
			{
				typeMaterials.Add(RendererList[i].material);
			}
			else if (RendererList[i].tag	== "ModifierBoxSpringTex")
			{
				springMaterial	=	RendererList[i].material;
			}
		}
		
		// A particle system's renderer is itself a Renderer, so a tagged one was already added to
		// typeMaterials by the loop above; this pass moves it to the particle list.
		// Renderer.material returns the same instance on repeated reads, which is what lets Remove
		// find it.
		ParticleSystem[] ParticleRendererList	=	transform.GetComponentsInChildren<ParticleSystem>();
		
		for (int i = 0; i < ParticleRendererList.Length; i++)
		{
			if (ParticleRendererList[i].tag	== "ModifierBoxTex")
			{
				//Add to typeParticleMaterials list
				typeParticleMaterials.Add(ParticleRendererList[i].renderer.material);
				//and Remove from typeMaterials list
				typeMaterials.Remove(ParticleRendererList[i].renderer.material);
			}
		}	
		
		if (!isTextureLoaded)InitTexture();
	}
	
	void InitTexture()
	{
		// The flag is set before loading, so a path that fails is not tried again by later boxes;
		// Resources.Load gives null for a missing asset and the as-cast keeps that null.
		isTextureLoaded	=	true;
		
		dropTexture		=	Resources.Load("Textures/Ingame/nap-item_3") as Texture;
		homingTexture	=	Resources.Load("Textures/Ingame/nap-item_2") as Texture;
		globalTexture	=	Resources.Load("Textures/Ingame/nap-item_1") as Texture;
		randomTexture	=	Resources.Load("Textures/Ingame/nap-item_4") as Texture;
		gunTexture		=	Resources.Load("Textures/Ingame/nap-item_5") as Texture;
		nitroTexture	=	Resources.Load("Textures/Ingame/nap-item_6") as Texture;
		
		dropParticleTexture		=	Resources.Load("Textures/Ingame/Effect_drop_modifier_particle") as Texture;
		homingParticleTexture	=	Resources.Load("Textures/Ingame/Effect_homing_modifier_particle") as Texture;
		globalParticleTexture	=	Resources.Load("Textures/Ingame/Effect_global_modifier_particle") as Texture;
		randomParticleTexture	=	Resources.Load("Textures/Ingame/Effect_random_modifier_particle") as Texture;
		gunParticleTexture		=	Resources.Load("Textures/Ingame/Effect_ammo_modifier_particle") as Texture;
		nitroParticleTexture	=	Resources.Load("Textures/Ingame/Effect_nitro_modifier_particle") as Texture;
		
		dropSpringMaterial		=	Resources.Load("Materials/effect_nap-item_spring_drop") as Material;
		homingSpringMaterial	=	Resources.Load("Materials/effect_nap-item_spring_homing") as Material;
		globalSpringMaterial	=	Resources.Load("Materials/effect_nap-item_spring_global") as Material;
		randomSpringMaterial	=	Resources.Load("Materials/effect_nap-item_spring_random") as Material;
		gunSpringMaterial		=	Resources.Load("Materials/effect_nap-item_spring_gun") as Material;
		nitroSpringMaterial		=	Resources.Load("Materials/effect_nap-item_spring_nitro") as Material;
	}
	
	public void SetBoxType(ModifierBoxType _type)
	{
		type	=	_type;
		
		// Running to the longer list's count with a bounds check per list covers both lists in one
		// pass. For example, with 3 plain and 1 particle material, i runs from 0 to 2 and only i =
		// 0 touches the particle list.
		int loopLength	=	Mathf.Max(typeMaterials.Count, typeParticleMaterials.Count);

		for (int i = 0; i < loopLength; i++)
		{
			if (i < typeMaterials.Count)
			{
				// random and fake share one case, so a fake box looks exactly like a random one. A
				// type with no case here leaves the texture as it was.
				switch (type)
				{
					case ModifierBoxType.drop:		//drop
						typeMaterials[i].mainTexture	=	dropTexture;
						break;
					case ModifierBoxType.homing:	//homing
						typeMaterials[i].mainTexture	=	homingTexture;
						break;
					case ModifierBoxType._global:		//global
						typeMaterials[i].mainTexture	=	globalTexture;
						break;
					case ModifierBoxType.random:		//random
					case ModifierBoxType.fake:		//random
						typeMaterials[i].mainTexture	=	randomTexture;
						break;
					case ModifierBoxType.gun:		// guns
						typeMaterials[i].mainTexture	=	gunTexture;
						break;
					case ModifierBoxType.nitro:		// nitro
						typeMaterials[i].mainTexture	=	nitroTexture;
						break;
				}
			}
			
			if (i < typeParticleMaterials.Count)
			{
				switch (type)
				{
					case ModifierBoxType.drop:		//drop
						typeParticleMaterials[i].mainTexture	=	dropParticleTexture;
						break;
					case ModifierBoxType.homing:	//homing
						typeParticleMaterials[i].mainTexture	=	homingParticleTexture;
						break;
					case ModifierBoxType._global:		//global
						typeParticleMaterials[i].mainTexture	=	globalParticleTexture;
						break;
					case ModifierBoxType.random:		//random
					case ModifierBoxType.fake:		//random
						typeParticleMaterials[i].mainTexture	=	randomParticleTexture;
						break;
					case ModifierBoxType.gun:		// guns
						typeParticleMaterials[i].mainTexture	=	gunParticleTexture;
						break;
					case ModifierBoxType.nitro:		// nitro
						typeParticleMaterials[i].mainTexture	=	nitroParticleTexture;
						break;
				}
			}
		}
		
		// Only the texture is copied from the loaded spring material, so the box keeps its own
		// material instance and settings while showing the type's spring image.
		switch (type)
		{
		case ModifierBoxType.drop:		//drop
			springMaterial.mainTexture	=	dropSpringMaterial.mainTexture;
			break;
		case ModifierBoxType.homing:	//homing
			springMaterial.mainTexture	=	homingSpringMaterial.mainTexture;
			break;
		case ModifierBoxType._global:		//global
			springMaterial.mainTexture	=	globalSpringMaterial.mainTexture;
			break;
		case ModifierBoxType.random:		//random
		case ModifierBoxType.fake:		//random
			springMaterial.mainTexture	=	randomSpringMaterial.mainTexture;
			break;
		case ModifierBoxType.gun:		// guns
			springMaterial.mainTexture	=	gunSpringMaterial.mainTexture;
			break;
		case ModifierBoxType.nitro:		// nitro
			springMaterial.mainTexture	=	nitroSpringMaterial.mainTexture;
			break;
		}
			
	}
	/// <summary>
	/// Integer Random.Range excludes 100, so values 0 to 49 out of 0 to 99 pick the rocket, an even
	/// split. The codes 7 and 8 passed to ModifierCollision tell the two outcomes apart, and they
	/// are sent only when isMine is true and a connection exists.
	/// </summary>
	public void LaunchTrap(Transform carTransform, Car carScript,  bool isMine)
	{		
		if(Random.Range(0, 100) < 50){
			TrapingRocket( carTransform, carScript );
			if (NetworkControllerManager.HaveConnected() && isMine) {
				NetworkControllerManager.ModifierCollision (carScript._networkView.viewID, 7 , TrackManager.GetBoxGameObjectIndex( gameObject ));
			}
		}else{
			//Reserve Control
			GameObject instantiated	=	EffectManager.ShowEffect(GraphicalEffect.ReserveControl , carTransform.position + carTransform.up*2f, 4f);
			// Parenting the effect to the car keeps it 2 units above the car as the car moves.
			instantiated.transform.parent = carTransform;
	
			if(carScript.ownerSide == 0){
				GamePresentation.staticScript.AddNotifications("RESERVED CONTROL", true, Color.red, true);
			}
			
			Ailment reserveControl = new Ailment(8);
			reserveControl.EffectDuration = 4;
			carScript.AddAilment(reserveControl);
			// Unity treats a destroyed GameObject as equal to null, so this check skips hiding a
			// box that no longer exists.
			if (gameObject != null) TrackManager.HideBox(gameObject);
			
			if(NetworkControllerManager.HaveConnected() && isMine){
				NetworkControllerManager.ModifierCollision (carScript._networkView.viewID, 8 , TrackManager.GetBoxGameObjectIndex( gameObject ));
			}
		}
	}
	
	public void TrapingRocket(Transform carTransform, Car carScript)
	{
		isTraping	=	true;
		
		//enable gameobject
		if (!gameObject.activeSelf)
		{
			// StartCoroutine cannot run on an inactive GameObject, so a hidden box is reactivated
			// first; _Trap hides it again when it finishes.
			gameObject.SetActive(true);
		}
		
		StartCoroutine(_Trap(carTransform, carScript));
	}
	
	private IEnumerator _Trap(Transform carTransform, Car carScript)
	{
		//		get pos in front of car == 60
		Vector3 _pos = carTransform.position + carTransform.forward*60f;
		
		//		get direction of enemy
		Vector3 _forward	=	carTransform.forward * -1;
		
		// Position and heading are fixed before this wait. The rocket therefore spawns 60 units
		// ahead of where the car was 0.1 seconds earlier, facing back along the car's path.
		yield return new WaitForSeconds(0.1f);
		
		//init rocket , set pos, direction and target
		GameObject rocketObjs = EffectManager.ShowEffect(GraphicalEffect.TrapRocket , _pos, 9999);
		rocketObjs.transform.forward		 = _forward;
		
		RocketTrap rocketTrapScript			 = rocketObjs.GetComponent<RocketTrap>();
		rocketTrapScript.delay				 = 0f;
		
		rocketTrapScript.DamageAmount	= 10;
		// The triggering car is both Shooter and Target, so the rocket goes after the car that set
		// off the trap.
		rocketTrapScript.Shooter	=	carScript;
		rocketTrapScript.IsRequireTargetObject = true;
		rocketTrapScript.Target		=	carTransform;
		rocketTrapScript.Init();
		
		isTraping = false;
		
		if (gameObject != null) TrackManager.HideBox(gameObject);
	}
}
