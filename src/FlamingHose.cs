/*
 * Burns cars that enter the flame area while it is active. StartFlame arms a five-second timer,
 * after which the object deactivates. Each entering car gets a five-second burn effect and a
 * five-second burn ailment.
 */
using UnityEngine;
using System.Collections.Generic;

public class FlamingHose : MonoBehaviour {
	
	private float TIMEDISAPPEAR;
	private List<Car> affectedCarList = new List<Car>();
	
	void Update () 
    {
		if(TIMEDISAPPEAR > 0)
		{
			TIMEDISAPPEAR -= Time.deltaTime;
			if(TIMEDISAPPEAR <= 0)
			{
				gameObject.SetActive(false);
			}
		}						
	}
	
	public void StartFlame()
	{
		TIMEDISAPPEAR = 5f;
	}
	
	private void OnTriggerEnter(Collider other)
	{
		Car carComponent = other.transform.root.GetComponent<Car>();
		// The list stops a car standing in the flame from being burned again until it has left the
		// trigger.
		if(carComponent != null && !affectedCarList.Contains(carComponent))
		{
			GameObject effectObj = EffectManager.ShowEffect(GraphicalEffect.Burn, carComponent.carTransform.position + 0.5f * Vector3.up, 5f);
			
			effectObj.transform.parent = carComponent.carTransform;
			affectedCarList.Add(carComponent);
			
			Ailment ailment = new Ailment((int)AilmentLibrary.AilmentNumber.BURN);
			ailment.EffectDuration = 5f;
			carComponent.AddAilment(ailment);				
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		Car carComponent = other.transform.root.GetComponent<Car>();
		if(carComponent != null && affectedCarList.Contains(carComponent))
		{
			// Leaving only removes the car from the list; the burn ailment runs out on its own
			// five-second duration.
			affectedCarList.Remove(carComponent);
		}
	}
}
