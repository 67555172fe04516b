// Stand-in for the community script ShadowAndOutline: draws a GUI label with an outline (the text offset left, right, up and down in the outline colour, then once in the inner colour).
using UnityEngine;

public static class ShadowAndOutline
{
	public static void DrawOutline(Rect rect, string text, GUIStyle style, Color outColor, Color inColor, float size)
	{
		Color saved = style.normal.textColor;
		style.normal.textColor = outColor;
		GUI.Label(new Rect(rect.x - size, rect.y, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x + size, rect.y, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x, rect.y - size, rect.width, rect.height), text, style);
		GUI.Label(new Rect(rect.x, rect.y + size, rect.width, rect.height), text, style);
		style.normal.textColor = inColor;
		GUI.Label(rect, text, style);
		style.normal.textColor = saved;
	}

	// The callers' short form: the style's own text colour inside a one-pixel outline.
	public static void DrawOutline(Rect rect, string text, GUIStyle style, Color outColor)
	{
		DrawOutline(rect, text, style, outColor, style.normal.textColor, 1f);
	}
}
