// Stands in for Mono.Android's Android.App dialogs, notifications and services (AlertDialog, Notification, PendingIntent, IntentService): only the members the app calls.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.App
{
	public enum DialogButtonType
	{
		Positive = -1,
		Negative = -2,
		Neutral = -3,
	}

	public class Dialog : Java.Lang.Object
	{
		/// <summary>The dialogs on show, the last on top.</summary>
		internal static readonly List<Dialog> Showing = new List<Dialog> ();
		public bool IsShowing => Showing.Contains (this);
		/// <summary>Off the UI thread it throws, as Android's Dialog does there (its Handler needs a Looper).</summary>
		public void Show ()
		{
			if (!Android.OS.UiThread.IsCurrent)
				throw new Java.Lang.RuntimeException ("Can't create handler inside thread that has not called Looper.prepare()");
			if (!IsShowing)
				Showing.Add (this);
		}
		public void Dismiss () => Showing.Remove (this);
	}

	/// <summary>Keeps its title, message, buttons and multi-choice items; the device shows it and presses them.</summary>
	public class AlertDialog : Dialog
	{
		public string Title { get; private set; }
		public string Message { get; private set; }
		public Dictionary<DialogButtonType, (string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons { get; } = new Dictionary<DialogButtonType, (string, EventHandler<DialogClickEventArgs>)> ();
		public string[] Items { get; private set; }
		public bool[] CheckedItems { get; private set; }
		public EventHandler<DialogMultiChoiceClickEventArgs> MultiChoiceHandler { get; private set; }

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog = new AlertDialog ();

			public Builder (Context context) { }

			public Builder SetTitle (string title) { dialog.Title = title; return this; }
			public Builder SetMessage (string message) { dialog.Message = message; return this; }
			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) => SetButton (DialogButtonType.Positive, text, handler);
			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) => SetButton (DialogButtonType.Negative, text, handler);
			public Builder SetNeutralButton (string text, EventHandler<DialogClickEventArgs> handler) => SetButton (DialogButtonType.Neutral, text, handler);

			public Builder SetMultiChoiceItems (string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler)
			{
				dialog.Items = items;
				dialog.CheckedItems = checkedItems;
				dialog.MultiChoiceHandler = handler;
				return this;
			}

			/// <summary>
			/// Create hands back the same dialog object on every call, while Android's Builder
			/// builds a new AlertDialog each time.
			/// </summary>
			public AlertDialog Create () => dialog;
			public AlertDialog Show () { dialog.Show (); return dialog; }

			Builder SetButton (DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler)
			{
				dialog.Buttons [which] = (text, handler);
				return this;
			}
		}
	}

	[Flags]
	public enum NotificationFlags
	{
		AutoCancel = 16,
	}

	[Flags]
	public enum NotificationDefaults
	{
		Sound = 1,
	}

	[Flags]
	public enum PendingIntentFlags
	{
	}

	public class PendingIntent : Java.Lang.Object
	{
		PendingIntent (Intent intent) { Intent = intent; }
		public Intent Intent { get; }
		/// <summary>
		/// The request code and flags are ignored and a new object is returned each time, whereas
		/// Android may give back an existing matching PendingIntent and applies the flags.
		/// </summary>
		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (intent);
	}

	public class Notification : Java.Lang.Object
	{
		/// <summary>
		/// The icon and ticker text are dropped here, while Android's Notification keeps them in
		/// its icon and tickerText fields.
		/// </summary>
		public Notification (int icon, string tickerText) { }

		public NotificationFlags Flags { get; set; }
		public NotificationDefaults Defaults { get; set; }
		public string ContentTitle { get; private set; }
		public string ContentText { get; private set; }
		public PendingIntent ContentIntent { get; private set; }

		public void SetLatestEventInfo (Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
			ContentTitle = contentTitle;
			ContentText = contentText;
			ContentIntent = contentIntent;
		}
	}

	/// <summary>Keeps the notifications on show by id; a new one with the same id takes the old one's place.</summary>
	public class NotificationManager : Java.Lang.Object
	{
		public Dictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification> ();
		/// <summary>The id last notified.</summary>
		internal int Last;
		public void Notify (int id, Notification notification) { Notifications [id] = notification; Last = id; }
	}

	public abstract class Service : Context
	{
	}

	public abstract class IntentService : Service
	{
	}
}
