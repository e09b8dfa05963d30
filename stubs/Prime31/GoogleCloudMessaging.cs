// Stands in for Prime31's Google Cloud Messaging plug-in (push); plain stand-in: a device without push, registration fails
// unless a test gives the device a registration id.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class GoogleCloudMessaging
	{
		// For tests only: the id that registration answers with; null (the default) is a device without push.
		public static string TestRegistrationId;

		public static void register(string senderId)
		{
			if (TestRegistrationId == null)
			{
				GoogleCloudMessagingManager.RaiseRegistrationFailed("push is not available");
				return;
			}
			GoogleCloudMessagingManager.RaiseRegistrationSucceeded(TestRegistrationId);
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

		internal static void RaiseRegistrationSucceeded(string registrationId)
		{
			if (registrationSucceededEvent != null) registrationSucceededEvent(registrationId);
		}
	}
}
