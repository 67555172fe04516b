// Stand-in for NGUI 2.x's UIInput: an input field that holds the typed text.
using UnityEngine;

public class UIInput : MonoBehaviour
{
	[SerializeField] string mText = "";

	public string text
	{
		get { return mText; }
		set { mText = value ?? ""; }
	}
}
