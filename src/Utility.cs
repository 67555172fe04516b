// The game's shared helpers: atlas UVs, time scale, weighted random choice, rect zoom, pointer and rotation helpers, text punch.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class Utility
{
	// An atlas rect in pixels with the origin top left (as the callers measure it) -> the UV rect,
	// origin bottom left, that GUI.DrawTextureWithTexCoords takes.
	public static Rect GetTexCoor(Rect pixelRect, float atlasWidth, float atlasHeight)
	{
		return new Rect(pixelRect.x / atlasWidth, 1f - (pixelRect.y + pixelRect.height) / atlasHeight,
			pixelRect.width / atlasWidth, pixelRect.height / atlasHeight);
	}

	public static void ChangeTimeScale(float timeScale)
	{
		Time.timeScale = timeScale;
	}

	// Picks an index with chance proportional to its weight; -1 when no weight is positive.
	public static int RandomedAction(List<int> weights)
	{
		int total = 0;
		for (int i = 0; i < weights.Count; i++)
			if (weights[i] > 0)
				total += weights[i];
		if (total <= 0)
			return -1;
		int roll = Random.Range(0, total);
		for (int i = 0; i < weights.Count; i++)
		{
			if (weights[i] <= 0)
				continue;
			if (roll < weights[i])
				return i;
			roll -= weights[i];
		}
		return weights.Count - 1;
	}

	// Scales a rect about its centre (same as MainMenuManager.CalRectZoom).
	public static Rect CalRectZoom(Rect originalRect, float delta)
	{
		Rect newRect = new Rect();
		float widthZ = originalRect.width * delta;
		float heightZ = originalRect.height * delta;
		newRect.x = originalRect.x - (widthZ - originalRect.width) / 2;
		newRect.y = originalRect.y - (heightZ - originalRect.height) / 2;
		newRect.width = widthZ;
		newRect.height = heightZ;
		return newRect;
	}

	// Reads n from "... API-n ..." in SystemInfo.operatingSystem (Android); 0 when absent.
	public static int GetAPILevel(string operatingSystem)
	{
		if (string.IsNullOrEmpty(operatingSystem))
			return 0;
		int start = operatingSystem.IndexOf("API-");
		if (start < 0)
			return 0;
		start += 4;
		int end = start;
		while (end < operatingSystem.Length && char.IsDigit(operatingSystem[end]))
			end++;
		int level;
		return int.TryParse(operatingSystem.Substring(start, end - start), out level) ? level : 0;
	}

	// Screen position of the pointer: the first touch while touching, else the mouse.
	public static Vector3 GetMousePosition()
	{
		if (Input.touchCount > 0)
		{
			Vector2 touchPosition = Input.touches[0].position;
			return new Vector3(touchPosition.x, touchPosition.y, 0f);
		}
		return Input.mousePosition;
	}

	// Screen space (origin bottom left) -> GUI space (origin top left).
	public static Vector3 ConvertSpaceToGUICoor(Vector3 screenPosition)
	{
		return new Vector3(screenPosition.x, Screen.height - screenPosition.y, screenPosition.z);
	}

	public static bool IsOnlyNumbersAndLetters(string text)
	{
		for (int i = 0; i < text.Length; i++)
		{
			char c = text[i];
			if (!((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9')))
				return false;
		}
		return true;
	}

	// Turns t toward the target point, damping times faster per second.
	public static void SmoothLookAt(float damping, Vector3 target, Transform t)
	{
		TurnTowards(t, target - t.position, damping);
	}

	// Turns go to face the direction, damping times faster per second.
	public static void DampedRotate(float damping, Vector3 direction, GameObject go)
	{
		TurnTowards(go.transform, direction, damping);
	}

	// Moves the forward axis part of the way (deltaTime * damping) toward the direction.
	static void TurnTowards(Transform t, Vector3 direction, float damping)
	{
		if (direction == Vector3.zero)
			return;
		Vector3 forward = Vector3.Lerp(t.forward, direction.normalized, Time.deltaTime * damping);
		if (forward != Vector3.zero)
			t.forward = forward;
	}

	public static void PunchText(GameObject go, float duration)
	{
		PunchText(go, duration, new Vector3(0.3f, 0.3f, 0.3f), 0f);
	}

	public static void PunchText(GameObject go, float duration, Vector3 amount, float delay)
	{
		Hashtable args = new Hashtable();
		args.Add("amount", amount);
		args.Add("time", duration);
		args.Add("delay", delay);
		iTween.PunchScale(go, args);
	}
}
