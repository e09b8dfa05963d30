// Stands in for Prime31's Google Cloud Messaging plug-in (push); plain stand-in: registration always fails, push registers nothing.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class GoogleCloudMessaging
	{
		public static void register(string senderId)
		{
			GoogleCloudMessagingManager.RaiseRegistrationFailed("push is not available");
		}
	}

	public class GoogleCloudMessagingManager
	{
		public static event Action<Dictionary<string, object>> notificationReceivedEvent;
		public static event Action<string> registrationSucceededEvent;
		public static event Action<string> registrationFailedEvent;
		public static event Action unregistrationSucceededEvent;
		public static event Action<string> unregistrationFailedEvent;

		internal static void RaiseRegistrationFailed(string error)
		{
			if (registrationFailedEvent != null) registrationFailedEvent(error);
		}

		// For tests only; nothing in the program calls it.
		public static void TestRaiseRegistrationSucceeded(string registrationId)
		{
			if (registrationSucceededEvent != null) registrationSucceededEvent(registrationId);
		}
	}
}
