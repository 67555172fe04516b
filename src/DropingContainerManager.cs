using UnityEngine;

/// <summary>
/// Slides the rig between pairs of points and makes each container drop on its own 10 second timer.
/// </summary>
public class DropingContainerManager : MonoBehaviour {
	private Transform myTransform;
	
	//this manager control the containers  move to its path	
	public Vector3[] firstPositions;
	public Vector3[] lastPositions;
	public float slideSpeed;
	
	private float phaseDuration;
	private float timeSincePhaseStart;
	private int phaseNo = 0;
	private int phaseCount;
	
	//this manager control the drops of containers
	public Transform[] dropingContainerTransforns;	//there are many drop container script
	private DropingContainer[] dropingContainerScripts;	// i need these variables to remember their position
	private float[] timeSinceLastDrops;	//timer since last drops of each container
	private float dropInterval = 10f; // container will drop every 10 seconds
	
	private PhotonView _networkView;
	
	void Awake()
	{
		this.phaseCount = this.firstPositions.Length;
		myTransform = transform;
		_networkView = GetComponentInChildren<PhotonView> ();
	}
	
	void Start()
	{
		//drop intervals
		timeSinceLastDrops = new float[dropingContainerTransforns.Length];
		dropingContainerScripts = new DropingContainer[dropingContainerTransforns.Length];
		for(int i = 0;i < timeSinceLastDrops.Length;i++)
		{
			timeSinceLastDrops[i] = Random.Range(0,10);	// this make each container to have separate drops
			dropingContainerScripts[i] = dropingContainerTransforns[i].GetComponent<DropingContainer>();		
		}
		
		//sliding in another scene
		if(phaseCount > 0)
		{
			StartNewPhase();
		}	
	}

	void Update () 
	{	
		for(int i = 0;i < timeSinceLastDrops.Length;i++)
		{
			timeSinceLastDrops[i] += Time.deltaTime;
			if(timeSinceLastDrops[i] >= dropInterval)
			{
				timeSinceLastDrops[i] -= dropInterval;
				
				if(!NetworkControllerManager.HaveConnected())
				{
					dropingContainerTransforns[i].gameObject.SetActive(true);
					dropingContainerScripts[i].Drop();
				}else{
					if(PhotonNetwork.isMasterClient){
						// AllBuffered saves the call so players who join later also receive it.
						dropingContainerScripts[i]._networkView.RPC("Drop",PhotonTargets.AllBuffered);
					}
				}
			}
		}
		
		if(phaseCount > 0)
		{
			Sliding(Time.deltaTime);
		}
	}
	
	void StartNewPhase()
	{
		// phaseNo is raised before it is used, so the first slide uses the pair at index 1, or
		// index 0 when there is only one pair.
		phaseNo++;
		if(phaseNo >= phaseCount)
		{
			phaseNo -= phaseCount;	
		}
		
		// The phase length is the distance over slideSpeed; a slideSpeed of 0 would make it
		// infinite.
		this.phaseDuration = Vector3.Distance(lastPositions[phaseNo],firstPositions[phaseNo])/slideSpeed;
		timeSincePhaseStart = 0;
	}
	
	void Sliding(float _deltaTime)
	{
		if(!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		{
			// Only the master client, or an offline game, moves the rig; the timer below still
			// advances on every client.
			this.myTransform.position = Vector3.Lerp(firstPositions[phaseNo], lastPositions[phaseNo], timeSincePhaseStart/phaseDuration);
		}
		
		timeSincePhaseStart += _deltaTime;
		if(timeSincePhaseStart >= phaseDuration)
		{
			StartNewPhase();
		}
		
	}
	
}
