// Stand-in for NGUI 2.x's UIDraggableCamera: marks a camera that UIDragCamera widgets scroll (no dragging happens here).
using UnityEngine;

public class UIDraggableCamera : MonoBehaviour
{
}
