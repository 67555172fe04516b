/*
 * Shows or hides a set of money items together, placing and rotating the group when shown and
 * tracking whether it is active.
 */
using UnityEngine;

public class MoneyGroup : MonoBehaviour
{
	Transform myTransform;
	public MoneyItem[] goldItems;
	bool isActive = false;

	// Use this for initialization
	void Start ()
	{
		myTransform = base.transform;
	}
	
	// Update is called once per frame
	void Update ()
	{

	}

	public void Show(Vector3 pos, Vector3 euler)
	{
		for(int i = 0; i < goldItems.Length; i++)
		{
			goldItems[i].Show();
		}
		// Show can be called before Start has cached the transform, so fetch it here if needed.
		if(myTransform == null)
			myTransform = base.transform;
		isActive = true;
		myTransform.eulerAngles = euler;
		myTransform.position = pos;
	}
	public void Hide()
	{
		for(int i = 0; i < goldItems.Length; i++)
		{
			goldItems[i].Hide(false);
		}
		isActive = false;
		EffectManager.HideImmediately(gameObject);
	}
}
