/*
 * Declares WinPhoneStoreDemoUI deriving from MonoBehaviourGUI, adding no members of its own.
 */
using Prime31;



#pragma warning disable




public class WinPhoneStoreDemoUI : MonoBehaviourGUI
{
}
