// Stand-in for the iTween Path Editor's iTweenPath: a named list of nodes; GetPath finds an enabled path by name (ignoring case).
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public string pathName = "";
	public List<Vector3> nodes = new List<Vector3>();

	static readonly List<iTweenPath> enabledPaths = new List<iTweenPath>();

	void OnEnable() { if (!enabledPaths.Contains(this)) enabledPaths.Add(this); }
	void OnDisable() { enabledPaths.Remove(this); }

	public static Vector3[] GetPath(string requestedName)
	{
		foreach (iTweenPath p in enabledPaths)
			if (p != null && string.Equals(p.pathName, requestedName, System.StringComparison.OrdinalIgnoreCase))
				return p.nodes.ToArray();
		Debug.Log("No path with that name (" + requestedName + ") exists! Are you sure you wrote it correctly?");
		return null;
	}
}
