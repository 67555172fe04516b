// Stand-in for Prime31's Google Cloud Messaging (Android push) plugin: this device has no push service, so registration fails (the event comes after the call returns, through PluginCallbacks).
using System;
using System.Collections.Generic;

public static class GoogleCloudMessaging
{
	public static void register(string gcmSenderId)
	{
		PluginCallbacks.Post(() => GoogleCloudMessagingManager.OnRegistrationFailed("SERVICE_NOT_AVAILABLE: no push service"));
	}
}

public class GoogleCloudMessagingManager : Prime31.AbstractManager
{
	public static event Action<string> registrationSucceededEvent;
	public static event Action<string> registrationFailedEvent;
	public static event Action<Dictionary<string, object>> notificationReceivedEvent;

	internal static void OnRegistrationFailed(string error) { if (registrationFailedEvent != null) registrationFailedEvent(error); }
}
