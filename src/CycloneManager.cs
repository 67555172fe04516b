/*
 * Keeps the cyclone's path and starts it. Awake copies the pathTransforms positions into path and
 * registers the static instance. Offline or on the master client, Update counts up to
 * cycloneInterval once and then hands path to the Cyclone on cycloneObj at speed 5.
 */
using UnityEngine;

public class CycloneManager : MonoBehaviour {
	
	private static CycloneManager staticScript;
	
	// Instance variables
	private float timeSinceLastCyclone = 0f;
	private float cycloneInterval = 1f;
	
	// Prefered variables
	public Transform[] pathTransforms;
	private Vector3[] path;
	public GameObject cycloneObj;
	private Vector3 startPoint = new Vector3(-180, 0, -500);
	private Vector3[] endPoints = new Vector3[]{new Vector3(-50, 0, -80), 
		new Vector3(-30, 0, -80), new Vector3(-10, 0, -80), new Vector3(10, 0, -80), 
		new Vector3(30, 0, -80), new Vector3(50, 0, -80)};	
	private float largestCycloneInterval = 10f;
	
	void Awake()
	{
		// OnCycloneDisappear goes through this instance, so Awake must have run before it is
		// called.
		staticScript = this;
		
		path = new Vector3[pathTransforms.Length];
		for(int i = 0;i < path.Length;i++)
		{
			path[i] = pathTransforms[i].position;
		}
	}
	
	void Start () 
	{
	}
	
	void Update () 
	{
		if(!NetworkControllerManager.HaveConnected() || (NetworkControllerManager.HaveConnected() && PhotonNetwork.isMasterClient))
		{
			// The timer only runs while below the interval, so after one cyclone is created it
			// stays idle until OnCycloneDisappear resets it.
			if(timeSinceLastCyclone < cycloneInterval)
			{	
				timeSinceLastCyclone = timeSinceLastCyclone + Time.deltaTime;
				if(timeSinceLastCyclone >= cycloneInterval)
				{
					CreateCyclone();		
				}
			}
		}
	}
	
	public static void OnCycloneDisappear()
	{
		staticScript.timeSinceLastCyclone = 0f;
		// Float Random.Range gives a wait between 1 and 11 seconds.
		staticScript.cycloneInterval = Random.Range(1f, staticScript.largestCycloneInterval + 1);
	}
	
	void CreateCyclone()
	{
		Debug.Log("CreateCyclone");
		
		Vector3 endPoint = endPoints[Random.Range(0, endPoints.Length)];
		cycloneObj.GetComponent<Cyclone>().SetCyclonePath(path, 5f);
	}
}
