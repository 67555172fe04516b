/*
 * Passes a child collider's trigger entries to the BaseAmmunition on parentTransform.
 */
using UnityEngine;

public class AmmunitionChild : MonoBehaviour
{
	public Transform parentTransform;
	private BaseAmmunition	parentScript;
	
	void Start ()
	{
		// Looked up once at Start; until it is found, trigger entries are dropped.
		parentScript	= parentTransform.GetComponent <BaseAmmunition> ();
	}
	
	private void OnTriggerEnter (Collider other)
	{
	    if (parentScript)
	    {
	    	parentScript.OnTriggerEnter (other);
	    }
	}
}
