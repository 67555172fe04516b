/*
 * Plain mutable holder of room fields, with every number starting at zero and the flag at false.
 */
using UnityEngine;

public class NetworkCurrentRoomInfo {
	public string roomName;
	public int networkNumber = 0;
	public bool isReconnected = false;
	public int mapIndex = 0;
	public int deathmatchScore = 0;
	public int deathmatchStreak = 0;
}
