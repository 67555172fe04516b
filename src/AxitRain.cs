/*
 * Burns cars while they stand in a timed area. StartFlame arms a five-second timer. Each car that
 * enters gets a burn effect parented to it and a burn ailment. The ailment is stripped again when
 * the car leaves, or when the timer runs out and the object deactivates itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class AxitRain : MonoBehaviour {
	private float TIMEDISAPPEAR;
	/// <summary>
	/// Cars burned by this area right now; the Contains check keeps a car from getting a second
	/// ailment while it is still listed.
	/// </summary>
	private List<Car> affectedCarList = new List<Car>();
	
	void Update () 
    {
		if(TIMEDISAPPEAR > 0)
		{
			TIMEDISAPPEAR -= Time.deltaTime;
			if(TIMEDISAPPEAR <= 0)
			{
				foreach(Car car in affectedCarList)
				{
					if(car != null)
						RemoveBurn(car);
				}
				affectedCarList.Clear();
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
		if(carComponent != null && !affectedCarList.Contains(carComponent))
		{
			GameObject effectObj = EffectManager.ShowEffect(GraphicalEffect.Burn, carComponent.carTransform.position + 0.5f * Vector3.up, 0.5f);
			
			effectObj.transform.parent = carComponent.carTransform;
			affectedCarList.Add(carComponent);
			
			Ailment ailment = new Ailment((int)AilmentLibrary.AilmentNumber.BURN);
			// The very long duration makes the burn last until RemoveBurn strips it, not until it
			// expires.
			ailment.EffectDuration = 9999f;
			carComponent.AddAilment(ailment);				
		}
	}
	
	private void OnTriggerExit(Collider other)
	{
		Car carComponent = other.transform.root.GetComponent<Car>();
		if(carComponent != null && affectedCarList.Contains(carComponent))
		{
			RemoveBurn(carComponent);
					
			affectedCarList.Remove(carComponent);
		}
	}	
	
	private void RemoveBurn(Car carComponent)
	{
		// Walks from the end so indices stay valid if RemoveAilment shrinks ailmentList during the
		// loop.
		for(int i = carComponent.ailmentList.Count - 1;i >= 0;i--)
		{
			if(carComponent.ailmentList[i].ailmentNumber == (int)AilmentLibrary.AilmentNumber.BURN)
				carComponent.RemoveAilment(carComponent.ailmentList[i]);	
		}
	}
}
