// Stand-in for the plugins' native-to-script message path (the native side answering through UnitySendMessage to a hidden GameObject): callbacks queued here run after the call that queued them returns, on the next Update of a hidden object.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class PluginCallbacks : MonoBehaviour
{
	static readonly List<Action> pending = new List<Action>();
	static PluginCallbacks runner;

	internal static void Post(Action callback)
	{
		lock (pending) pending.Add(callback);
		if (runner == null)
		{
			GameObject go = new GameObject("PluginCallbacks");
			DontDestroyOnLoad(go);
			runner = go.AddComponent<PluginCallbacks>();
		}
	}

	void Update()
	{
		// Only what was queued before this Update runs now; callbacks queued by these run on a later one.
		Action[] due;
		lock (pending)
		{
			due = pending.ToArray();
			pending.Clear();
		}
		foreach (Action callback in due) callback();
	}
}
