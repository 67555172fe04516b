/*
 * Declares StoreKitEventListener as a MonoBehaviour with no members, so it does nothing.
 */
using UnityEngine;
using Prime31;


#pragma warning disable


public class StoreKitEventListener : MonoBehaviour
{
}
