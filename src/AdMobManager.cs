/*
 * Manager type that adds no members to AbstractManager.
 */
using UnityEngine;
using Prime31;


public class AdMobManager : AbstractManager
{
}
