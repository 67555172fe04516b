/*
 * Drops a container from its parent to the ground and then returns it. Drop sets a two-second
 * delay and zero speed. When the delay ends the container is unparented and falls faster and
 * faster until it reaches lowestHeigh, where an impact effect is shown. Three seconds later it
 * goes back under its parent at its original local position, and it is only hidden when offline.
 * Positions are written only offline or on the master client. Each frame a shadow plane shrinks
 * and shifts with the height above ground.
 */
using UnityEngine;

public class DropingContainer : MonoBehaviour {
	private Transform myTransform;
	private Vector3 origionalLocaPos;
	private Transform parentTransform;
	
	public Transform shadowPlane;
	private Vector3 origionalLocalScale;
	
	//drop logic
	private float lowestHeigh = 1.5f;
	private float currentDropVelocity = 10f;
	private float disappearDelay = 5f;
	private bool isDropping;
	
	/// <summary>
	/// Starting at 1 means a first fall begins one second after the object wakes, even without a
	/// call to Drop.
	/// </summary>
	private float dropDelay = 1f;
	public PhotonView _networkView ;
	
	void Awake()
	{
		this.parentTransform = transform.parent;
		myTransform = transform;
		this.origionalLocalScale = new Vector3(2.5f, 1f, 0.8f);
		origionalLocaPos = myTransform.localPosition;
		
		_networkView = GetComponentInChildren<PhotonView> ();
	}
	
	void Update()
	{
		if(dropDelay > 0)
		{
			dropDelay -= Time.deltaTime;
			if(dropDelay <= 0)
			{
				// Unparenting lets the container fall in world space while its parent keeps
				// moving.
				myTransform.parent = null;
				this.isDropping = true;
			}
		}
		
		if(isDropping)
		{
			Dropping(Time.deltaTime);
		}
		else if(disappearDelay > 0)
		{
			disappearDelay -= Time.deltaTime;
			if(disappearDelay <= 0)
			{
				ResetPosition();
				// Online the object stays active after resetting.
				if(!NetworkControllerManager.HaveConnected())
				{
					gameObject.SetActive(false);
				}
				
			}
		}
		
		float heigh = myTransform.position.y - this.lowestHeigh;		
		// Divisor is height/20 + 1, so at 20 units above ground the shadow is half size.
		shadowPlane.localScale = this.origionalLocalScale/(heigh/20f+1f);
	
		//fix shadow position
		shadowPlane.localPosition = new Vector3(shadowPlane.localPosition.x, shadowPlane.localPosition.y,
								-heigh-5.5f);

	}
	
	/// <summary>
	/// Marked as RPC so the master client can trigger the drop on every client through Photon.
	/// </summary>
	[RPC]
	public void Drop()
	{
		this.dropDelay = 2f;
		this.currentDropVelocity = 0;
	}
	
	void Dropping(float deltaTime)
	{
		// Speed grows by 5 per second each second, so after 2 s of falling it is 10.
		this.currentDropVelocity += 5f*deltaTime;
		
		// Clamps to lowestHeigh as soon as one more second at the current speed would go below it.
		if(myTransform.position.y - this.currentDropVelocity >= this.lowestHeigh){
			if(!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
			{
				myTransform.position += Vector3.down*this.currentDropVelocity*deltaTime;
			}
		}
		else
		{
			if(!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
			{
				myTransform.position = new Vector3(myTransform.position.x,this.lowestHeigh,myTransform.position.z);
			}
		}
		
		//if dropping finish
		if(myTransform.position.y <= this.lowestHeigh)
		{
			//we have an effect
			EffectManager.ShowEffect(GraphicalEffect.ImpactGround,myTransform.position + Vector3.up*0.21f,6);
			// Landing stops the fall and starts the three-second wait before the reset.
			this.isDropping = false;
			this.disappearDelay = 3f;
		}
	}
	
	public void ResetPosition()
	{
		myTransform.parent = this.parentTransform;
				
		if(!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		{
			myTransform.localPosition = origionalLocaPos;	
		}
	}
}
