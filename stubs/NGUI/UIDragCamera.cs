// Stand-in for NGUI 2.x's UIDragCamera: names the draggable camera that dragging this widget moves.
using UnityEngine;

public class UIDragCamera : MonoBehaviour
{
	public UIDraggableCamera draggableCamera;
}
