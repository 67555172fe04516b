// Stand-in for Photon Unity Networking (PUN classic v1)'s PhotonNetwork: one local room in which this client is the master; nothing goes over a network.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class PhotonNetwork
{
	static bool isConnected;
	static Room currentRoom;
	static short levelPrefix;
	static readonly HashSet<int> blockedSendGroups = new HashSet<int>();
	static int session;          // bumped by every disconnect, so a server answer still on its way is dropped
	static bool isConnecting;

	// Host API: the connection state can also be set directly (ConnectUsingSettings and CreateRoom below set it as PUN does).
	public static bool connected
	{
		get { return isConnected; }
		set
		{
			isConnected = value;
			if (!value) currentRoom = null;
		}
	}

	public static Room room
	{
		get { return isConnected ? currentRoom : null; }
		set { currentRoom = value; }
	}

	// The one room here is this client's own, so in a room it is always the master.
	public static bool isMasterClient { get { return room != null; } }
	public static bool isNonMasterClientInRoom { get { return !isMasterClient && room != null; } }

	public static bool isMessageQueueRunning { get; set; } = true;

	public static ConnectionState connectionState
	{
		get { return isConnected ? ConnectionState.Connected : isConnecting ? ConnectionState.Connecting : ConnectionState.Disconnected; }
	}

	// Connecting, matchmaking and leaving, as PUN does them: the server's answers (the callbacks) come on a later frame.
	// Connecting always succeeds and joins the lobby; the only rooms are the ones this client creates, so a random
	// join or a join by name finds none, and a created room is this client's alone (it is the master).
	public static bool ConnectUsingSettings(string gameVersion)
	{
		if (isConnected || isConnecting) return false;
		isConnecting = true;
		Answer(() =>
		{
			isConnecting = false;
			isConnected = true;
			SendMonoMessage("OnConnectedToPhoton");
			SendMonoMessage("OnJoinedLobby");
		});
		return true;
	}

	public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
	{
		if (!isConnected || currentRoom != null) return false;
		Answer(() => SendMonoMessage("OnPhotonRandomJoinFailed"));
		return true;
	}

	public static bool JoinRoom(string roomName)
	{
		if (!isConnected || currentRoom != null) return false;
		Answer(() => SendMonoMessage("OnPhotonJoinRoomFailed"));
		return true;
	}

	public static bool CreateRoom(string roomName, bool isVisible, bool isOpen, int maxPlayers, Hashtable customRoomProperties, string[] propsToListInLobby)
	{
		if (!isConnected || currentRoom != null) return false;
		Room created = new Room(roomName ?? System.Guid.NewGuid().ToString());
		created.visible = isVisible;
		created.open = isOpen;
		created.maxPlayers = maxPlayers;
		created.customProperties = customRoomProperties ?? new Hashtable();
		Answer(() =>
		{
			currentRoom = created;
			SendMonoMessage("OnCreatedRoom");
			SendMonoMessage("OnJoinedRoom");
		});
		return true;
	}

	// Host API: the network drops this client (no answer from the server): OnConnectionFail, then OnDisconnectedFromPhoton.
	public static void LoseConnection()
	{
		if (!isConnected) return;
		bool wasInRoom = room != null;
		session++;
		connected = false;
		SendMonoMessage("OnConnectionFail");
		if (wasInRoom) SendMonoMessage("OnLeftRoom");
		SendMonoMessage("OnDisconnectedFromPhoton");
	}

	static void Answer(System.Action callback)
	{
		int asked = session;
		PluginCallbacks.Post(() => { if (asked == session) callback(); });
	}

	// The shared clock in seconds; here the engine's clock since start-up.
	public static double time { get { return Time.realtimeSinceStartup; } }

	public static void Disconnect()
	{
		bool wasInRoom = room != null, wasConnected = isConnected;
		session++;
		isConnecting = false;
		connected = false;
		if (wasInRoom) SendMonoMessage("OnLeftRoom");
		if (wasConnected) SendMonoMessage("OnDisconnectedFromPhoton");
	}

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		if (room == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room.");
			return null;
		}
		GameObject prefab = Resources.Load(prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder.");
			return null;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, position, rotation);
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>(true))
			view.viewID = PhotonView.AllocateViewID();
		return go;
	}

	public static void Destroy(GameObject target)
	{
		if (target == null)
		{
			Debug.LogError("Failed to Destroy GameObject: it is null.");
			return;
		}
		Object.Destroy(target);
	}

	// Nobody else is in the room, so the send groups and the level prefix only get recorded.
	public static void SetSendingEnabled(int group, bool enabled)
	{
		if (enabled) blockedSendGroups.Remove(group); else blockedSendGroups.Add(group);
	}

	public static void SetLevelPrefix(short prefix)
	{
		levelPrefix = prefix;
	}

	// PUN's callbacks go to every script in the scene that has the method.
	static void SendMonoMessage(string method)
	{
		HashSet<GameObject> seen = new HashSet<GameObject>();
		foreach (Object o in Object.FindObjectsOfType(typeof(MonoBehaviour)))
		{
			GameObject go = ((MonoBehaviour)o).gameObject;
			if (seen.Add(go)) go.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}
}

// Stand-in for PUN's Room: the room this client is in.
public class Room
{
	public Room(string name) { this.name = name; }

	public string name { get; private set; }
	public bool visible { get; set; } = true;
	public bool open { get; set; } = true;
	public int maxPlayers { get; set; }
	public Hashtable customProperties { get; internal set; } = new Hashtable();

	// Only this client is in it.
	public int playerCount { get { return 1; } }
}

// Stand-in for PUN's ConnectionState.
public enum ConnectionState { Disconnected, Connecting, Connected, Disconnecting, InitializingApplication }

// Stand-in for PUN's PhotonTargets: who an RPC goes to.
public enum PhotonTargets { All, Others, MasterClient, AllBuffered, OthersBuffered }
