// The game's online-play controller (scene singleton, static facade over Photon): match state here, network commands left empty for now.
using UnityEngine;
using System.Collections.Generic;

public class NetworkControllerManager : MonoBehaviour
{
	public static NetworkControllerManager staticScript;

	private static bool isShowingDialog = false;

	// Match state read and written by the scenes. The tank lists hold one slot per car of a match (GameManager.NumberOfCarPerMatch).
	public static NetworkCurrentRoomInfo CurrentRoomInfo { get; set; } = new NetworkCurrentRoomInfo();
	public static List<Car> AllCarScripts { get; set; } = new List<Car>();
	public static List<Car> DisconnectCarScripts { get; set; } = new List<Car>();
	public static int[] TankTypeList { get; set; } = new int[5];
	public static int[] UpgradeList { get; set; } = new int[5];
	public static bool DisconnectToServer { get; set; }
	public static bool ReconnectingToServer { get; set; }
	public static bool IsFindingMatch { get; set; }
	public static bool IsChoosingTank { get; set; }
	public static bool IsWaitingChooseTank { get; set; }
	public static bool IsMatchingMultiplay { get; set; }
	public static bool IsReconnectingIn { get; set; }
	public static float TimeAutoChooseTank { get; set; }
	public static float TimeCheckPlayerInviAppTank { get; set; }

	void Awake()
	{
		staticScript = this;
	}

	// In an online match: connected to Photon and inside a room.
	public static bool HaveConnected()
	{
		return PhotonNetwork.connected && PhotonNetwork.room != null;
	}

	public static bool IsShowingDialog()
	{
		return isShowingDialog;
	}

	// Lobby, matching and tank choice.
	public static void StartMatching(int mapIndex) {}
	public static void StopMatching() {}
	public static void ClickCancelFindingFromOutside() {}
	public static void LookChooseTankServer(int tankNumber, int upgradeNumber, int networkClientNumber) {}
	public static void LookChooseTankClient(int tankNumber, int upgradeNumber, int networkNumber) {}
	public static void OnCompleteChooseTank() {}
	public static void ResetDataNetwork() {}
	public static void StartCounting() {}
	public static void LoadedInGame() {}
	public static void CreatedGameModel() {}
	public static void OnGameModelLoaded(int networkNumber) {}
	public static void NetworkCreateTank(int side, int tankType, int upgrade, Vector3 position, Vector3 forward) {}
	public static void DisconnectInMultilModeByExit() {}

	// Names and notifications.
	public static void SendNameServerToClient(string carName, int viewID, bool isAI, int medalCount) {}
	public static void SendNameClientToServer(string carName) {}
	public static void SendNotificationToClient(string message) {}

	// Car state.
	public static void UpdateHealthOnClient(int health, int viewID) {}
	public static void UpdateScore(int viewID, int score) {}
	public static void UpdateRankCarsClient(List<Car> rankCars, Car playerCar) {}
	public static void UpdateDeathmatchTime(float matchTime) {}
	public static void DieCar(int matchTime, int viewID) {}
	public static void FinishMatchCar(int matchTime, int viewID, int finishPosition) {}
	public static void FinishMatchAICar(int matchTime, int viewID) {}
	public static void FinishMatchClientCar(int viewID, int matchTime) {}
	public static void EndMatchMultiplay(int allCarDied, int hadEndMatch, List<Car> resultCars) {}
	public static void EndGameMultiplay(int rankPlayer) {}
	public static void ChangeDirtyTexOnClient(int viewID) {}
	public static void LaunchNitroCar(int viewID) {}
	public static void ClickNitroButton() {}
	public static void ClickBrakeCarClient() {}
	public static void Turn(int direction) {}
	public static void RetakeControl(int viewID) {}
	public static void HammerStoneCar(bool isHammerDown, int viewID) {}
	public static void HammerContainerCar(int viewID) {}

	// Weapons.
	public static void UseSkillCar(SkillForm skillForm, int ammoID, int viewID) {}
	public static void dodgeSuccessCar(bool isLeft, int viewID, int ammoID) {}
	public static void dodgeFailCar(int viewID, int ammoID) {}
	public static void NotifyLaunchDodge(int ammoID, int targetViewID, int direction) {}
	public static void Reflect(int ammoID, int viewID) {}
	public static void OnHitEffectSkill(int viewID, int effect, int value, int ammoID) {}
	public static void OnGlobalHitMultiplay(int viewID) {}
	public static void OnAnythingHitMultiplay(int viewID) {}
	public static void OnAssBackHitMultiplay(int viewID) {}
	public static void OnRocketsHitMultiplay(int viewID) {}
	public static void OnSnowBallHitMultiply(bool hasBlock, int viewID) {}
	public static void OnSnowGlobalHitMultiplay(bool hasBlock, int viewID) {}
	public static void OnDropToModifierMultiplay(int ammoID, int viewID) {}

	// Boxes: code is a SkillForm, ModifierBoxType.nitro or .gun, 7 (trap rocket) or 8 (reserve control).
	public static void ModifierCollision(int viewID, int code, int boxIndex) {}
	public static void ShowModifierBoxOnClient(int boxIndex, int boxType) {}
}
