using UnityEngine;

public class TextChecker : MonoBehaviour {
	public UILabel label;
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {

	}

	/// <summary>
	/// Clears the placeholder on click. _OnRelease restores it if the label is still empty.
	/// </summary>
	void _OnClick () {
		if (label.text == "Add New Name") {
			label.text = string.Empty;
		}
	}

	void _OnRelease () {
		if (label.text == string.Empty) {
			label.text = "Add New Name";
		}
	}
}
