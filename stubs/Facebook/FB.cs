// Stand-in for the Facebook SDK for Unity's FB: nobody can sign in here, so login, Graph calls and dialogs answer "not signed in"; answers come after the call returns (through PluginCallbacks), as the SDK's do.
using System.Collections.Generic;
using UnityEngine;

public delegate void FacebookDelegate(FBResult result);
public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);

public static class FB
{
	const string NotSignedIn = "not signed in";

	static bool loggedIn;
	static string userId = "";
	static readonly string appId = ""; // the app id setting; none is configured here

	public static bool IsLoggedIn { get { return loggedIn; } }
	public static string UserId { get { return userId; } }
	public static string AppId { get { return appId; } }

	public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null)
	{
		if (onInitComplete != null) PluginCallbacks.Post(() => onInitComplete());
	}

	public static void Login(string scope = "", FacebookDelegate callback = null)
	{
		Fail(callback);
	}

	public static void Logout()
	{
		loggedIn = false;
		userId = "";
	}

	public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
	{
		Fail(callback);
	}

	public static void AppRequest(string message, string[] to = null, string filters = "", string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
	{
		Fail(callback);
	}

	public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "", string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "", Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
	{
		Fail(callback);
	}

	// The error comes both as Error and, like a Graph API error, as a JSON body in Text.
	static void Fail(FacebookDelegate callback)
	{
		if (callback == null) return;
		PluginCallbacks.Post(() => callback(new FBResult("{\"error\":{\"message\":\"" + NotSignedIn + "\"}}", NotSignedIn)));
	}
}

// Stand-in for the Facebook SDK's FBResult: the answer to a call (body text, error, picture).
public class FBResult
{
	public FBResult(string text, string error)
	{
		Text = text;
		Error = error;
	}

	public string Text { get; private set; }
	public string Error { get; private set; }
	public Texture2D Texture { get; private set; }
}

namespace Facebook
{
	// Stand-in for the Facebook SDK's HttpMethod.
	public enum HttpMethod { GET, POST }
}
