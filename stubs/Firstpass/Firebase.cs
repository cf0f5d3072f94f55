// Stand-in for the Firebase Unity SDK (app and messaging): the dependency check reports them
// available, and a handler that subscribes to TokenReceived gets this device's registration token
// at once when registration on init is enabled, as the SDK delivers it once it has one.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase
{
	public enum DependencyStatus
	{
		Available,
	}

	public class FirebaseApp
	{
		public static Task<DependencyStatus> CheckAndFixDependenciesAsync()
		{
			return Task.FromResult(DependencyStatus.Available);
		}
	}
}

namespace Firebase.Messaging
{
	public static class FirebaseMessaging
	{
		/// <summary>The registration token this device gets.</summary>
		public static string Token = "stand-in-fcm-token";

		public static bool TokenRegistrationOnInitEnabled { get; set; }

		public static event EventHandler<TokenReceivedEventArgs> TokenReceived
		{
			add {
				if (TokenRegistrationOnInitEnabled) {
					value(null, new TokenReceivedEventArgs(Token));
				}
			}
			remove { }
		}
	}

	public class TokenReceivedEventArgs : EventArgs
	{
		public TokenReceivedEventArgs(string token)
		{
			Token = token;
		}

		public string Token { get; private set; }
	}

	public class MessageReceivedEventArgs : EventArgs
	{
		public FirebaseMessage Message { get; set; }
	}

	public class FirebaseNotification
	{
	}

	public class FirebaseMessage
	{
		public string CollapseKey { get; set; }
		public IDictionary<string, string> Data { get; set; }
		public string Error { get; set; }
		public string ErrorDescription { get; set; }
		public string From { get; set; }
		public Uri Link { get; set; }
		public string MessageId { get; set; }
		public string MessageType { get; set; }
		public FirebaseNotification Notification { get; set; }
		public bool NotificationOpened { get; set; }
		public string Priority { get; set; }
		public byte[] RawData { get; set; }
		public TimeSpan TimeToLive { get; set; }
		public string To { get; set; }
	}
}
