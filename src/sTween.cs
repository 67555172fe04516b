// The game's small tween helper: moves or turns an object to a world position / rotation over time, through iTween.
using UnityEngine;
using System.Collections;

public static class sTween
{
	public static void moveTo(GameObject go, float time, float delay, Vector3 position)
	{
		Hashtable args = new Hashtable();
		args.Add("position", position);
		args.Add("time", time);
		args.Add("delay", delay);
		iTween.MoveTo(go, args);
	}

	public static void rotateTo(GameObject go, float time, float delay, Vector3 eulerAngles)
	{
		Hashtable args = new Hashtable();
		args.Add("rotation", eulerAngles);
		args.Add("time", time);
		args.Add("delay", delay);
		iTween.RotateTo(go, args);
	}
}
