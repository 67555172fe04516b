// Stand-in for Prime31's AbstractManager: the base of the plugins' event managers (the components their native sides message).
using UnityEngine;

namespace Prime31
{
	public class AbstractManager : MonoBehaviour
	{
	}
}
