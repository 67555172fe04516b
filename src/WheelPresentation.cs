// Marks the visible wheel models of a car, so Car can find their renderers.
using UnityEngine;

public class WheelPresentation : MonoBehaviour
{
}
