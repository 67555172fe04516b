/*
 * A collectible that spins until it is picked up. Each time it is shown, it has a two-in-ten
 * chance of appearing as a pumpkin with a doubled collider instead of a coin. Hide stops the spin
 * through the hit flag, can spawn a pickup effect, and then deactivates the object.
 */
using UnityEngine;

public class MoneyItem : MonoBehaviour {
	
	private Transform	myTransform;
	public Transform	pumkinTransform;
	
	public bool	isPumkin	=	false;
	
	private bool	isHitted	=	false;
	
	public bool IsHitted{
		get{
			return isHitted;
		}
		
		set{
			isHitted = value;
		}
	}
	
	private Vector3 boxColliderSize;
	private BoxCollider 	boxCollider;
	private Renderer 	coinRenderer;
	private Renderer 	pumkinRenderer;
	
	void Awake()
	{
		myTransform		=	transform;
		// Base collider size for the coin; the pumpkin form doubles each axis to about 2.26, 2.26
		// and 0.35.
		boxColliderSize	=	new Vector3(1.129566f, 1.129566f, 0.1762577f);
		boxCollider		=	(BoxCollider)collider;
		
		coinRenderer	=	renderer;
		// pumkinTransform must be assigned before Awake, because its renderer is read here.
		pumkinRenderer	=	pumkinTransform.renderer;
	}
	
	void Update()
	{
		//if myTransform is null , initjust to be sure
		if (myTransform == null)myTransform = transform;
		
		if(!isHitted)
		gameObject.transform.RotateAround(new Vector3(0,1,0), 5*Time.deltaTime);
	}
	
	public void Show()
	{
		isHitted	=	false;
		
		gameObject.SetActive(true);
		
		//ramdomPumkin
		int RandomNum	=	Random.Range(0, 10);
		
		//20% to be Pumkin
		if(RandomNum <= 1)
		{
			// Integer Random.Range excludes 10, so only 0 and 1 out of the values 0 to 9 reach
			// this branch.
			SetToPumkin(true);
		}
		else
		{
			SetToPumkin(false);
		}
	}
	
	public void Hide(bool hasHit)
	{
		isHitted = true;
		if (hasHit)
		{
			EffectManager.ShowEffect(GraphicalEffect.PickupGoldHit,myTransform.position,1f);		
		}
		gameObject.SetActive(false);
	}
	
	void SetToPumkin(bool _isPumkin)
	{
		isPumkin	=	_isPumkin;
		
		if(isPumkin)
		{
			boxCollider.size	=	2*boxColliderSize;
			pumkinRenderer.enabled	=	true;
			coinRenderer.enabled	=	false;
		}
		else
		{
			boxCollider.size	=	boxColliderSize;
			pumkinRenderer.enabled	=	false;
			coinRenderer.enabled	=	true;
		}
	}
}
