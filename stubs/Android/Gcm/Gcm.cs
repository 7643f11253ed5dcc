// Stands in for Gcm.Client (GcmClient, GcmServiceBase, GcmBroadcastReceiverBase<T>): registration and pushes arrive as the broadcasts GCM sends.
using Android.App;
using Android.Content;

namespace Gcm.Client
{
	public static class GcmClient
	{
		/// <summary>The sender ids of the last registration asked for; GCM answers with a REGISTRATION broadcast.</summary>
		public static string[] SenderIds { get; private set; }

		public static void CheckDevice (Context context) { }
		public static void CheckManifest (Context context) { }
		public static void Register (Context context, params string[] senderIds) => SenderIds = senderIds;
	}

	public abstract class GcmServiceBase : IntentService
	{
		const string ActionRegistration = "com.google.android.c2dm.intent.REGISTRATION";
		const string ActionReceive = "com.google.android.c2dm.intent.RECEIVE";

		protected GcmServiceBase (params string[] senderIds) { SenderIds = senderIds; }

		public string[] SenderIds { get; }

		protected abstract void OnRegistered (Context context, string registrationId);
		protected abstract void OnUnRegistered (Context context, string registrationId);
		protected abstract void OnMessage (Context context, Intent intent);
		protected abstract void OnError (Context context, string errorId);

		/// <summary>A REGISTRATION broadcast carries "registration_id", "unregistered" or "error"; a RECEIVE broadcast is a push.</summary>
		internal void Deliver (Context context, Intent intent)
		{
			if (intent.Action == ActionReceive) {
				OnMessage (context, intent);
			} else if (intent.Action == ActionRegistration) {
				if (intent.GetStringExtra ("error") is string error)
					OnError (context, error);
				else if (intent.GetStringExtra ("unregistered") is string unregistered)
					OnUnRegistered (context, unregistered);
				else
					OnRegistered (context, intent.GetStringExtra ("registration_id"));
			}
		}
	}

	/// <summary>Hands each GCM broadcast to a new service T, as the real receiver starts the service.</summary>
	public abstract class GcmBroadcastReceiverBase<T> : BroadcastReceiver where T : GcmServiceBase, new()
	{
		public override void OnReceive (Context context, Intent intent) => new T ().Deliver (context, intent);
	}
}
