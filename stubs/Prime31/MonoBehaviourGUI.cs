// Stand-in for Prime31's MonoBehaviourGUI: the base of Prime31's demo screens (nothing of it is used).
using UnityEngine;

namespace Prime31
{
	public class MonoBehaviourGUI : MonoBehaviour
	{
	}
}
