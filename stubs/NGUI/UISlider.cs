// Stand-in for NGUI 2.x's UISlider: holds its value, clamped to 0..1.
using UnityEngine;

public class UISlider : MonoBehaviour
{
	[SerializeField] float rawValue = 1f;

	public float sliderValue
	{
		get { return rawValue; }
		set { rawValue = System.Math.Clamp(value, 0f, 1f); }
	}
}
