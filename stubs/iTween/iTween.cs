// Stand-in for iTween: a small working tween that moves, rotates and punch-scales a transform over time, then calls "oncomplete".
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }

	enum Kind { Move, Rotate, PunchScale }

	Kind kind;
	Hashtable args;
	float duration = 1f, delay, percentage;
	bool isLocal, started, reverse, done, orientToPath, linear;
	LoopType loopType;
	Vector3 from, to;
	Vector3[] path;
	float[] pathLengths;

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, Kind.Rotate, args); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, Kind.PunchScale, args); }

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		// A new tween of a kind replaces the running one of that kind on the object, as iTween does.
		foreach (iTween old in target.GetComponents<iTween>())
			if (old.kind == kind && !old.done) old.Dispose();
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = new Hashtable(args); // the callers reuse their Hashtable
		// Only "time" sets the length: real iTween's "speed" argument and its "onstart" and
		// "onupdate" callbacks are not read here.
		tween.duration = tween.Float("time", 1f);
		tween.delay = tween.Float("delay", 0f);
		tween.isLocal = args["islocal"] is bool local && local;
		tween.orientToPath = args["orienttopath"] is bool orient && orient;
		object loop = args["looptype"];
		tween.loopType = loop is LoopType lt ? lt : loop is string ls ? (LoopType)Enum.Parse(typeof(LoopType), ls, true) : LoopType.none;
		// Only "linear" and iTween's default ease (easeOutExpo) are known here.
		tween.linear = string.Equals(args["easetype"] as string, "linear", StringComparison.OrdinalIgnoreCase);
	}

	float Float(string key, float fallback)
	{
		object v = args[key];
		return v == null ? fallback : Convert.ToSingle(v);
	}

	Vector3 Override(Vector3 v)
	{
		if (args.ContainsKey("x")) v.x = Float("x", 0f);
		if (args.ContainsKey("y")) v.y = Float("y", 0f);
		if (args.ContainsKey("z")) v.z = Float("z", 0f);
		return v;
	}

	void Dispose()
	{
		done = true;
		Destroy(this);
	}

	void Begin()
	{
		Transform t = transform;
		switch (kind)
		{
			case Kind.Move:
				from = isLocal ? t.localPosition : t.position;
				// Real iTween runs a path as a Catmull-Rom curve and by default starts it from the
				// object's current position; here it runs straight segments from the first node,
				// so the object jumps to that node at the start.
				if (args["path"] is Vector3[] nodes && nodes.Length > 0)
				{
					path = (Vector3[])nodes.Clone();
					pathLengths = new float[path.Length];
					for (int i = 1; i < path.Length; i++) pathLengths[i] = pathLengths[i - 1] + Vector3.Distance(path[i - 1], path[i]);
				}
				else if (args["position"] is Vector3 p) to = p;
				else if (args["position"] is Transform pt) to = isLocal ? pt.localPosition : pt.position;
				else to = Override(from);
				break;
			case Kind.Rotate:
				from = isLocal ? t.localEulerAngles : t.eulerAngles;
				to = args["rotation"] is Vector3 r ? r : Override(from);
				// Each angle turns the short way round.
				to = new Vector3(from.x + ShortAngle(from.x, to.x), from.y + ShortAngle(from.y, to.y), from.z + ShortAngle(from.z, to.z));
				break;
			case Kind.PunchScale:
				from = t.localScale;
				to = args["amount"] is Vector3 a ? a : Override(Vector3.zero);
				break;
		}
	}

	void Update()
	{
		if (done) return;
		if (delay > 0f)
		{
			delay -= Time.deltaTime;
			if (delay > 0f) return;
		}
		if (!started)
		{
			Begin();
			started = true;
		}
		percentage = duration > 0f ? Mathf.Min(1f, percentage + Time.deltaTime / duration) : 1f;
		Apply(reverse ? 1f - percentage : percentage);
		if (percentage >= 1f) Complete();
	}

	void Apply(float p)
	{
		Transform t = transform;
		if (kind == Kind.PunchScale)
		{
			t.localScale = from + to * Punch(p);
			return;
		}
		float e = linear ? p : EaseOutExpo(p);
		if (kind == Kind.Rotate)
		{
			Quaternion q = Quaternion.Euler(Vector3.Lerp(from, to, e));
			if (isLocal) t.localRotation = q; else t.rotation = q;
			return;
		}
		Vector3 pos = path != null ? PathPoint(e) : Vector3.Lerp(from, to, e);
		if (isLocal) t.localPosition = pos; else t.position = pos;
		if (orientToPath && path != null)
		{
			// Faces a point a little further along the path ("axis" is not handled).
			Vector3 ahead = PathPoint(Mathf.Min(1f, e + 0.05f)) - pos;
			if (ahead.sqrMagnitude > 0f)
			{
				Quaternion look = Quaternion.LookRotation(ahead);
				if (isLocal) t.localRotation = look; else t.rotation = look;
			}
		}
	}

	// Point at fraction p of the path's length, along straight segments between the nodes.
	Vector3 PathPoint(float p)
	{
		float total = pathLengths[pathLengths.Length - 1];
		if (total <= 0f) return path[path.Length - 1];
		float d = p * total;
		for (int i = 1; i < path.Length; i++)
		{
			if (d <= pathLengths[i])
			{
				float seg = pathLengths[i] - pathLengths[i - 1];
				return seg > 0f ? Vector3.Lerp(path[i - 1], path[i], (d - pathLengths[i - 1]) / seg) : path[i];
			}
		}
		return path[path.Length - 1];
	}

	static float ShortAngle(float a, float b)
	{
		float d = (b - a) % 360f;
		return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
	}

	static float EaseOutExpo(float p)
	{
		return p >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * p);
	}

	// A sine that dies away: 0 at the start and the end, so the scale goes out and back.
	static float Punch(float p)
	{
		if (p <= 0f || p >= 1f) return 0f;
		return Mathf.Pow(2f, -10f * p) * Mathf.Sin(p * 2f * Mathf.PI / 0.3f);
	}

	void Complete()
	{
		if (loopType == LoopType.none) Dispose();
		else
		{
			percentage = 0f;
			if (loopType == LoopType.pingPong) reverse = !reverse;
		}
		string method = args["oncomplete"] as string;
		if (string.IsNullOrEmpty(method)) return;
		GameObject receiver = args["oncompletetarget"] as GameObject;
		if (receiver == null) receiver = gameObject;
		object param = args["oncompleteparams"];
		if (param != null) receiver.SendMessage(method, param, SendMessageOptions.DontRequireReceiver);
		else receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}
