/*
 * Carries a car along a named iTween path when it enters this trigger. The car model's local
 * position is stored and collision is switched off. For the local player's car, camera height
 * damping is doubled. A seven-second path move and a speed boost then start, and a coroutine
 * restores everything through onCompleteITween after two seconds.
 */
using UnityEngine;
using System.Collections;

public class CauVuotTrigger : MonoBehaviour {
	public iTweenPath linePath;
	public string pathName;
	
	private Vector3 oldPosition;
	
	void OnTriggerEnter(Collider hit){
		Vector3[] path = iTweenPath.GetPath(pathName);
		if (hit.tag=="Car"){
			Car car=(Car)hit.transform.root.GetComponent<Car>();
			// isSpeedUpHG stays set until onCompleteITween clears it, so a car already in flight
			// is not captured again.
			if(!car.isSpeedUpHG){
				this.oldPosition=car.carModel.localPosition;
				
				Ailment dartAilment = new Ailment((int)AilmentLibrary.AilmentNumber.DART);
				dartAilment.EffectDuration = 5.0f;
				car.TurnOffCollision();
				car.NeedDirectAmmoCalculate = true;
				
				if (car.IsMine ()) {
					CameraControl.SmoothFollowScript.heightDamping *= 2;
				}
					
				// The first path point becomes the car's current position, so the move starts
				// where the car is.
				path[0]=car.transform.position;
				Hashtable args = new Hashtable();
				args.Add("path", path);
				args.Add("time", 7f);
				args.Add("oncomplete", "onCompleteITween");
				args.Add("axis", "-z");
				args.Add("orienttopath", true);
				iTween.MoveTo(car.gameObject,args);
				
				car.BoostSpeed(1,2);
				
				StartCoroutine(MoveToPoint(car));
					
				car.isSpeedUpHG=true;
			}
		}
	}
	
	
	void onCompleteITween(Car val){
		if (val.IsMine ()) {
			CameraControl.SmoothFollowScript.heightDamping /= 2;
		}
		
		iTween.Stop(val.gameObject);
		val.TurnOnCollision();
		val.NeedDirectAmmoCalculate = false;
		val.carRigidbody.velocity=val.carTransform.forward*30;
		val.carModel.localRotation=val.initRotateCarModel;
		val.isSpeedUpHG=false;
		val.carModel.localPosition=oldPosition;
		
	}
	
	IEnumerator MoveToPoint(Car obj)
	{
		// Captures oldPosition now, because another car entering during the wait would overwrite
		// the shared field.
		Vector3 savedPosition = oldPosition;
		yield return new WaitForSeconds(2f);
		
			
			oldPosition = savedPosition;
			onCompleteITween(obj);
	}
}
