/*
 * Component type that adds no members to its GUI base class.
 */
using UnityEngine;


public class AdMobGUIManager : Prime31.MonoBehaviourGUI
{
}
