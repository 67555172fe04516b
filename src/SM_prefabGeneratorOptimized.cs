/*
 * Spawns random effects around this object on a timer. Every trigger seconds, while the tracked
 * count allows, it picks one of createThis, places it at a random offset within the box given by
 * the three widths, rotates it and tracks it in a list. Objects leave the list once they are above
 * y 500.
 */
using UnityEngine;
using System.Collections.Generic;

public class SM_prefabGeneratorOptimized : MonoBehaviour {

	public int maxInstantiate=10;

	public GraphicalEffect[] createThis;
	public int rndNr;
	
	public float xWidth,yWidth,zWidth;
	
	/// <summary>
	/// Each spawn adds a random angle between -max and max on each axis.
	/// </summary>
	public float xRotMax,yRotMax=180f,zRotMax;
	public bool allUseSameRotation=false;
	private bool allRotationDecided=false;
	
	public bool detachToWorld=true;
	
	private float x_cur,y_cur,z_cur;
	private float xRotCur,yRotCur,zRotCur;
	
	public float trigger=.1f;
	public float singleInstantDuration=1f;
	private float timeCounter=0f;
	
	private List<GameObject> instantiatedObjs = new List<GameObject>();
	
	void Update () {
		timeCounter += Time.deltaTime;
		if( timeCounter > trigger ){
			ValidateObjList();

			// Because the check is <=, up to maxInstantiate + 1 objects can be tracked.
			if(instantiatedObjs.Count <= maxInstantiate){
				rndNr = Mathf.FloorToInt(Random.value * createThis.Length);
				x_cur = transform.position.x + Random.value * xWidth - xWidth*.5f;
				y_cur = transform.position.y + Random.value * yWidth - yWidth*.5f;
				z_cur = transform.position.z + Random.value * zWidth - zWidth*.5f;
				
				// When allUseSameRotation is set, the angles are rolled once and reused for every
				// later spawn.
				if(!allUseSameRotation || !allRotationDecided){
					xRotCur = transform.rotation.x + (Random.value*xRotMax*2 - xRotMax);
					yRotCur = transform.rotation.y + (Random.value*yRotMax*2 - yRotMax);
					zRotCur = transform.rotation.z + (Random.value*zRotMax*2 - zRotMax);
					allRotationDecided=true;
				}
				
				GameObject go = EffectManager.ShowEffect (createThis[rndNr], new Vector3(x_cur,y_cur,z_cur), singleInstantDuration);
				go.transform.rotation = transform.rotation;
				go.transform.Rotate(xRotCur, yRotCur, zRotCur);
				instantiatedObjs.Add(go);
				
				go.BroadcastMessage("OnRestart", SendMessageOptions.DontRequireReceiver);
				
				if(!detachToWorld){
					go.transform.parent = transform;
				}
				
				// Subtracting keeps the leftover time from a long frame; while the list is full
				// nothing is subtracted, so a spawn follows as soon as there is room.
				timeCounter -= trigger;
			}
		}
	}
	
	void ValidateObjList(){
		for(int index=instantiatedObjs.Count-1; index >=0; --index) {
			if (instantiatedObjs[index].transform.position.y >500) {
				instantiatedObjs.RemoveAt(index);
			}
		}
	}
}
