/*
 * Reactivates each AxitRain object on its own ten-second cycle. Each slot's timer starts at a
 * random whole number from 0 to 9, so the slots fire out of step.
 */
using UnityEngine;

public class AxitRainManager : MonoBehaviour {
	public Transform[] axitRainTransforns;
	private AxitRain[] axitRainScripts;
	private float[] timeSinceLastDrops;
	private float dropInterval = 10f;
	
	void Start()
	{
		timeSinceLastDrops = new float[axitRainTransforns.Length];
		axitRainScripts = new AxitRain[axitRainTransforns.Length];
		for(int i = 0;i < timeSinceLastDrops.Length;i++)
		{
			timeSinceLastDrops[i] = Random.Range(0, 10);	
			axitRainScripts[i] = axitRainTransforns[i].GetComponent<AxitRain>();		
		}						
	}

	void Update () 
	{	
		for(int i = 0;i < timeSinceLastDrops.Length;i++)
		{
			timeSinceLastDrops[i] += Time.deltaTime;
			
			if(timeSinceLastDrops[i] >= dropInterval)
			{
				// Subtracting keeps the overshoot, so the cycle does not drift later over time.
				timeSinceLastDrops[i] -= dropInterval;
				axitRainTransforns[i].gameObject.SetActive(true);
				axitRainScripts[i].StartFlame();
			}
		}
	}
}
