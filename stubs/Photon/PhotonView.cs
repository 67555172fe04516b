// Stand-in for PUN's PhotonView: a networked object's id, owned by this client; RPCs to All run here at once, to Others reach nobody (no one else is in the room).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID;

	// PUN numbers this client's views from 1001 (player 1, the master).
	static int lastViewID = 1000;

	internal static int AllocateViewID() { return ++lastViewID; }

	void Awake()
	{
		if (viewID == 0) viewID = AllocateViewID();
	}

	public static PhotonView Find(int viewID)
	{
		foreach (UnityEngine.Object o in FindObjectsOfType(typeof(PhotonView)))
			if (((PhotonView)o).viewID == viewID) return (PhotonView)o;
		return null;
	}

	// Every object here belongs to this client.
	public bool isMine { get { return true; } }

	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		if (!PhotonNetwork.connected)
		{
			Debug.LogError("Cannot send messages when not connected. Either connect to Photon OR use offline mode!");
			return;
		}
		if (parameters == null) parameters = new object[0];
		switch (target)
		{
			case PhotonTargets.All:
			case PhotonTargets.AllBuffered:
				ExecuteRpc(methodName, parameters);
				break;
			case PhotonTargets.MasterClient:
				if (PhotonNetwork.isMasterClient) ExecuteRpc(methodName, parameters);
				break;
			// Others/OthersBuffered: there is no other player.
		}
	}

	// Calls every [RPC] method of that name on this object's scripts whose parameters fit, with a PhotonMessageInfo last if it takes one.
	void ExecuteRpc(string methodName, object[] args)
	{
		PhotonMessageInfo info = new PhotonMessageInfo(PhotonNetwork.time);
		bool found = false;
		foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
		{
			HashSet<MethodInfo> called = new HashSet<MethodInfo>();
			for (Type t = script.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != methodName || !Attribute.IsDefined(m, typeof(RPC), true)) continue;
					if (!called.Add(m.GetBaseDefinition())) continue;
					object[] callArgs = Fit(m.GetParameters(), args, info);
					if (callArgs == null) continue;
					m.Invoke(script, callArgs);
					found = true;
				}
			}
		}
		if (!found)
			Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [RPC] property that takes " + args.Length + " argument(s) of these types.");
	}

	static object[] Fit(ParameterInfo[] ps, object[] args, PhotonMessageInfo info)
	{
		object[] callArgs;
		if (ps.Length == args.Length) callArgs = args;
		else if (ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
		{
			callArgs = new object[ps.Length];
			args.CopyTo(callArgs, 0);
			callArgs[args.Length] = info;
		}
		else return null;
		for (int i = 0; i < args.Length; i++)
		{
			Type pt = ps[i].ParameterType;
			if (args[i] == null ? pt.IsValueType : !pt.IsInstanceOfType(args[i])) return null;
		}
		return callArgs;
	}
}
