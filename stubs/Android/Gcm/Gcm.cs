// Stands in for Gcm.Client (GcmClient, GcmServiceBase, GcmBroadcastReceiverBase<T>): registration and pushes arrive as the broadcasts GCM sends.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;

namespace Gcm.Client
{
	public static class GcmClient
	{
		internal const string ActionRegistration = "com.google.android.c2dm.intent.REGISTRATION";
		internal const string ActionReceive = "com.google.android.c2dm.intent.RECEIVE";

		public static void CheckDevice (Context context) { }
		public static void CheckManifest (Context context) { }

		/// <summary>GCM answers with a REGISTRATION broadcast carrying a new registration id.</summary>
		public static void Register (Context context, params string[] senderIds)
		{
			var intent = new Intent (ActionRegistration);
			intent.PutExtra ("registration_id", "APA91b" + Guid.NewGuid ().ToString ("N"));
			Broadcast (intent);
		}

		/// <summary>Delivers a broadcast on the UI queue to each receiver of the app whose intent filter names its action, as Android finds registered receivers.</summary>
		internal static void Broadcast (Intent intent) => Android.OS.UiThread.Post (() => {
			var app = Application.Context;
			foreach (var type in app.GetType ().Assembly.GetTypes ().Where (t => !t.IsAbstract && typeof (BroadcastReceiver).IsAssignableFrom (t)
				&& t.GetCustomAttributes<IntentFilterAttribute> ().Any (f => f.Actions.Contains (intent.Action))))
				((BroadcastReceiver)Activator.CreateInstance (type)).OnReceive (app, intent);
		});
	}

	public abstract class GcmServiceBase : IntentService
	{
		protected GcmServiceBase (params string[] senderIds) { }

		protected abstract void OnRegistered (Context context, string registrationId);
		protected abstract void OnUnRegistered (Context context, string registrationId);
		protected abstract void OnMessage (Context context, Intent intent);
		protected abstract void OnError (Context context, string errorId);

		/// <summary>A REGISTRATION broadcast carries "registration_id", "unregistered" or "error"; a RECEIVE broadcast is a push.</summary>
		internal void Deliver (Context context, Intent intent)
		{
			if (intent.Action == GcmClient.ActionReceive) {
				OnMessage (context, intent);
			} else if (intent.Action == GcmClient.ActionRegistration) {
				if (intent.GetStringExtra ("error") is string error)
					OnError (context, error);
				else if (intent.GetStringExtra ("unregistered") is string unregistered)
					OnUnRegistered (context, unregistered);
				else
					OnRegistered (context, intent.GetStringExtra ("registration_id"));
			}
		}
	}

	/// <summary>Hands each GCM broadcast to a new service T, which handles it on a worker thread as an IntentService does.</summary>
	public abstract class GcmBroadcastReceiverBase<T> : BroadcastReceiver where T : GcmServiceBase, new()
	{
		public override void OnReceive (Context context, Intent intent) => ThreadPool.QueueUserWorkItem (_ => new T ().Deliver (context, intent));
	}
}
