/*
 * Receives GCM push messages and turns them into a system notification. The receiver listens for
 * registration, receive and retry intents and passes them to GcmService, which is built with
 * SENDER_IDS. On registration the id is saved through LoginManager. On a message, the title, text
 * and category values are read from the extras, a category download is started, and a notification
 * that opens MainActivity is posted.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using Gcm.Client;
using Android.Support.V4.App;
using EltaTo.Core;

namespace EltaTo.Droid
{

	[BroadcastReceiver (Permission = "com.google.android.c2dm.permission.SEND")]
	[IntentFilter (new [] { "com.google.android.c2dm.intent.REGISTRATION" }, Categories = new [] {"@PACKAGE_NAME@" })]
	[IntentFilter (new [] { "com.google.android.c2dm.intent.RECEIVE" }, Categories = new [] {"@PACKAGE_NAME@" })]
	[IntentFilter (new [] { "com.google.android.gcm.intent.RETRY" }, Categories = new [] {"@PACKAGE_NAME@" })]
	public class GcmBroadcastReceiver : GcmBroadcastReceiverBase<GcmService>
	{
		// GcmService passes these ids to its base constructor.
		public static string[] SENDER_IDS = new string[]{"YOUR_GCM_SENDER_ID"};

		public GcmBroadcastReceiver(){
		}
	}

	[Service]
	public class GcmService : GcmServiceBase
	{
		public GcmService() : base(GcmBroadcastReceiver.SENDER_IDS)
		{
			
		}
		
		protected override void OnRegistered(Context context, string registrationId)
		{

			LoginManager.Instance.SaveRegistrationId(registrationId);
		}
		
		protected override void OnUnRegistered(Context context, string registrationId)
		{
		}
		
		protected override void OnMessage(Context context, Intent intent)
		{
			//Receive Push Notification

			if (intent != null && intent.Extras != null)
			{
				var title = intent.Extras.GetString("title");
				var msg = intent.Extras.GetString("message");
				// GCM delivers every extra as a string. A missing "categoria" extra falls back to 226,
				// and a missing "pr" extra falls back to 0.
				var categoria = int.TryParse(intent.Extras.GetString("categoria"), out var c) ? c : 226;
				var comunidadId = int.TryParse(intent.Extras.GetString("pr"), out var pr) ? pr : 0;
				createNotification(title, msg, categoria, comunidadId);
				}
		}
		
		protected override void OnError(Context context, string errorId)
		{

		}

		private void createNotification(string title, string desc, int categoriaId, int comunidadId)
		{
			// The category download is started and not awaited, so the notification is posted
			// whether or not the download has finished.
			NotificationManager notificationManager = GetSystemService (Context.NotificationService) as NotificationManager;

			// The intent carries no extras; the category and pr values reach the app only through
			// the CategoryManager call below.
			Intent intent = new Intent(this, typeof(MainActivity));
			intent.SetPackage("com.eltato");

			CategoryManager.Instance.GetCategoryInfoAsync (comunidadId, categoriaId);
			

			
			var notification = new Notification (Resource.Drawable.Icon, title);
			// AutoCancel removes the notification once it is tapped, and Sound plays the default
			// notification sound.
			notification.Flags = NotificationFlags.AutoCancel;
			notification.Defaults = NotificationDefaults.Sound;
			
			notification.SetLatestEventInfo(this, title, desc, PendingIntent.GetActivity(this, 0 , intent , 0 ));
			// Every notification uses id 1, so a new message replaces one that is still shown
			// instead of adding a second.
			notificationManager.Notify(1, notification);
		}

	}
}
