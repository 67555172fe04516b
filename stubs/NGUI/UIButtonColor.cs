// Stand-in for NGUI 2.x's UIButtonColor: the hover/press tint of a button; nothing is drawn here, so only its enabled state matters.
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
}
