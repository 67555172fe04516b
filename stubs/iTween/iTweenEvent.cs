// Stand-in for the iTween Visual Editor's iTweenEvent: a component type only (its editor-made tweens are not run here).
using UnityEngine;

public class iTweenEvent : MonoBehaviour
{
}
