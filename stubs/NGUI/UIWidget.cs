// Stand-in for NGUI 2.x's UIWidget: the base of the drawn widgets; holds the tint colour.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	[SerializeField] Color mColor = Color.white;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}
}
