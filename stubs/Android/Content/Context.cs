// Stands in for Mono.Android's Android.Content (Context, Intent, receivers, dialog events, preferences) and Android.Content.PM.
using System;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string NotificationService = "notification";
		internal static readonly Resources AppResources = new Resources ();
		static readonly PackageManager packageManager = new PackageManager ();
		static readonly NotificationManager notificationManager = new NotificationManager ();

		protected Context () { }
		protected Context (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { }

		public Resources Resources => AppResources;
		/// <summary>
		/// This is a fixed name here, while Android gives the package name from the app's manifest.
		/// </summary>
		public virtual string PackageName => "com.eltato";
		public PackageManager PackageManager => packageManager;

		public Java.Lang.Object GetSystemService (string name)
		{
			switch (name) {
			case "layout_inflater": return new LayoutInflater (this);
			case NotificationService: return notificationManager;
			default: return null;
			}
		}

		/// <summary>Starts the activity the intent names, or shows the other app an implicit intent opens.</summary>
		public virtual void StartActivity (Intent intent) => Activity.Start (intent, this as Activity, -1);
	}

	[Flags]
	public enum ActivityFlags
	{
		NewTask = 0x10000000,
		ClearTop = 0x04000000,
		ClearTask = 0x00008000,
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		/// <summary>
		/// packageContext is ignored here, while Android takes the package for the component name
		/// from it.
		/// </summary>
		public Intent (Context packageContext, Type type) { Component = type; }

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		/// <summary>The class to start (the real one holds a ComponentName).</summary>
		public Type Component { get; set; }
		public ActivityFlags Flags { get; set; }
		public string Type { get; private set; }
		/// <summary>Null until an extra is put, as on Android.</summary>
		public Bundle Extras { get; private set; }

		Intent Put (string name, object value) { (Extras ??= new Bundle ()).Put (name, value); return this; }
		public Intent PutExtra (string name, string value) => Put (name, value);
		public Intent PutExtra (string name, string[] value) => Put (name, value);
		public Intent PutExtra (string name, int value) => Put (name, value);
		public Intent PutExtra (string name, bool value) => Put (name, value);
		public string GetStringExtra (string name) => Extras?.GetString (name);
		public int GetIntExtra (string name, int defaultValue) => Extras == null ? defaultValue : Extras.Get (name, defaultValue);
		public bool GetBooleanExtra (string name, bool defaultValue) => Extras == null ? defaultValue : Extras.Get (name, defaultValue);

		public Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }
		public Intent SetType (string type) { Type = type; return this; }
		/// <summary>
		/// The package name is ignored here, while Android limits the intent to that package's
		/// components.
		/// </summary>
		public Intent SetPackage (string packageName) => this;

		public static Intent CreateChooser (Intent target, string title) => new Intent (ActionChooser).Put (ExtraIntent, target).Put (ExtraTitle, title);
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive (Context context, Intent intent);
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
		public string Permission { get; set; }
	}

	public class ActivityNotFoundException : Exception
	{
	}

	public class DialogClickEventArgs : EventArgs
	{
	}

	public class DialogMultiChoiceClickEventArgs : EventArgs
	{
		public DialogMultiChoiceClickEventArgs (int which, bool isChecked) { Which = which; IsChecked = isChecked; }
		public int Which { get; }
		public bool IsChecked { get; }
	}

	public interface ISharedPreferences
	{
		int GetInt (string key, int defValue);
		ISharedPreferencesEditor Edit ();
	}

	public interface ISharedPreferencesEditor
	{
	}
}

namespace Android.Content.PM
{
	public enum ScreenOrientation
	{
		Portrait = 1,
	}

	[Flags]
	public enum PackageInfoFlags
	{
	}

	public class ApplicationInfo : Java.Lang.Object
	{
		/// <summary>The app's private data folder; the device sets it.</summary>
		public string DataDir { get; set; } = Environment.CurrentDirectory;
	}

	public class PackageInfo : Java.Lang.Object
	{
		public ApplicationInfo ApplicationInfo { get; } = new ApplicationInfo ();
	}

	public class PackageManager : Java.Lang.Object
	{
		readonly PackageInfo info = new PackageInfo ();
		/// <summary>
		/// The name and the flags are ignored and the same info is always returned here, while
		/// Android throws NameNotFoundException for a package that is not installed.
		/// </summary>
		public PackageInfo GetPackageInfo (string packageName, PackageInfoFlags flags) => info;
	}
}
