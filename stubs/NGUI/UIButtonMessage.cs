// Stand-in for NGUI 2.x's UIButtonMessage: when its widget is clicked, sends functionName (with the clicked object) to target, or to its own object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	// NGUI's click event for this widget's object.
	void OnClick()
	{
		if (!enabled || string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}
