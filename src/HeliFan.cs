// Marks the rotor parts of the helicopter transformer.
using UnityEngine;

public class HeliFan : MonoBehaviour
{
}
