using UnityEngine;

public class MapItem : MonoBehaviour {
	/// <summary>
	/// Starts at -1 until a map number is assigned; nothing in this class reads it.
	/// </summary>
	public int mapNumber	=	-1;
	// Use this for initialization
	void Start () {
	}
}
