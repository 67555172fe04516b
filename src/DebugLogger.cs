/*
 * Shows up to ten timed messages on screen and keeps the latest 100 in a static history. Log needs
 * the instance that Awake registers, and silently drops messages before Awake or after
 * StopLogging. A History button switches OnGUI to a full-screen scroll view of the history that
 * pauses the game until Close is pressed.
 */
using System.Collections.Generic;
using UnityEngine;

public class DebugLogger : MonoBehaviour
{
    private static DebugLogger staticScript;

    private List<string> debugContent = new List<string>();
    private List<float> debugDuration = new List<float>();

    public Vector2 scrollPosition = Vector2.zero;

	private Rect[] debugRects = new Rect[10];

    private bool isStoppedLogging;
    public GUISkin skin;
    public Texture bg;

    #region Logging


	static bool boxLog = false;
	private static List<string> historyLogs = new List<string>();

	private void Awake()
	{
	    staticScript = this;
	    historyLogs.Clear();
	}

	private void Start()
    {
        for(int i = 0; i < 10; i++)
        {
            // Rects are computed once from the screen size at Start: ten stacked rows, each a
            // tenth of the screen high, on the right 30% of the width.
            debugRects[i] = new Rect(Screen.width*0.7f, i * Screen.height*0.1f, Screen.width * 0.3f, Screen.height * 0.1f);

            Log(@"Start" + i, 5.0f);
        }
    }

    // Update is called once per frame
    private void Update()
    {
        // Iterating backwards lets RemoveAt drop expired entries without skipping the next one.
        // Both lists stay index-aligned.
        for (int i = debugDuration.Count - 1; i >= 0; i--)
        {
            debugDuration[i] -= Time.deltaTime;
            if (debugDuration[i] <= 0)
            {
                debugDuration.RemoveAt(i);
                debugContent.RemoveAt(i);
            }
        }
    }

    public static void Log(string content, float duration)
    {
        if (staticScript == null)
        {
            return;
        }

        if (staticScript.isStoppedLogging)
        {
            return;
        }

        // When ten entries are showing, the one at index 9, the last appended, is replaced by the
        // new message. Older messages stay until they expire.
        if (staticScript.debugContent.Count >= 10)
        {
            staticScript.debugContent.RemoveAt(9);
            staticScript.debugDuration.RemoveAt(9);
        }

        staticScript.debugContent.Add(content);
        staticScript.debugDuration.Add(duration);

        historyLogs.Add(content + @"
");

        // History keeps the latest 100 messages, dropping the oldest.
        if (historyLogs.Count > 100)
        {
            historyLogs.RemoveAt(0);
        }
    }

    public static void StopLogging()
    {
        staticScript.isStoppedLogging = true;
    }

	void OnGUI()
	{
			if(!boxLog)
			{
			    // Time scale is set on every GUI event: normal while the overlay shows, and zero
			    // while the history box is open, which pauses the game.
			    Utility.ChangeTimeScale(1.0f);
				for(int i=0;i<Mathf.Min(10, debugContent.Count);i++)
				{
					GUI.Label(debugRects[i], debugContent[i]);
				}

                if (GUI.Button(new Rect(Screen.width * 0.8f, Screen.height * 0.5f, Screen.width * 0.2f, Screen.height * 0.1f),
                "History"))
			    {
			        DebugLogger.Log("Pressed history", 0.1f);
					boxLog = true;
				}
			}
			else
			{
			    Utility.ChangeTimeScale(0f);
		        GUI.Box(new Rect(0,0,Screen.width,Screen.height), string.Empty); // to display the box

                int width = Screen.width;
                int height = 1000;
                scrollPosition = GUI.BeginScrollView(new Rect(0,0,Screen.width,Screen.height), scrollPosition, new Rect(0, 0, width - 10, height));

                GUILayout.BeginVertical();
                for (int i = 0; i < historyLogs.Count; i++)
                {
                    GUILayout.Label(historyLogs[i]); // Display some text
                }
                GUILayout.EndVertical();

                GUI.EndScrollView();
					
				if(GUI.Button(new Rect(Screen.width*0.9f, 0, Screen.width*0.1f, Screen.height*0.1f), "Close"))
				{
					boxLog = false;
				}
			}
	}
	#endregion
}
