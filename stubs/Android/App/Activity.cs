// Stands in for Mono.Android's Android.App Application, Activity, ActionBar and the manifest attributes: only the members the app calls or overrides.
using System;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		Ok = -1,
		FirstUser = 1,
	}

	public enum ActionBarNavigationMode
	{
		Standard = 0,
		List = 1,
		Tabs = 2,
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class ServiceAttribute : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string[] actions) { Actions = actions; }
		public string[] Actions { get; }
		public string[] Categories { get; set; }
	}

	public class Application : Context
	{
		public Application (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) { Context = this; }

		/// <summary>The application context: the last Application created.</summary>
		public static Context Context { get; private set; }

		public virtual void OnCreate () { }
	}

	public class ActionBar : Java.Lang.Object
	{
		public ActionBarNavigationMode NavigationMode { get; set; }
		public string Title { get; set; }
		public bool DisplayHomeAsUpEnabled { get; private set; }
		public bool HomeButtonEnabled { get; private set; }
		public Drawable Background { get; private set; }

		public void SetDisplayHomeAsUpEnabled (bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;
		public void SetHomeButtonEnabled (bool enabled) => HomeButtonEnabled = enabled;
		public void SetBackgroundDrawable (Drawable d) => Background = d;
	}

	public class Activity : Context
	{
		LayoutInflater layoutInflater;
		MenuInflater menuInflater;

		public Intent Intent { get; set; }
		public string Title { get; set; }
		public ActionBar ActionBar { get; } = new ActionBar ();
		public FragmentManager FragmentManager { get; }
		public View ContentView { get; private set; }
		public bool IsFinishing { get; private set; }
		public Result ResultCode { get; private set; } = Result.Canceled;
		public Intent ResultData { get; private set; }

		public Activity () { FragmentManager = new FragmentManager (this); }

		public LayoutInflater LayoutInflater => layoutInflater ??= new LayoutInflater (this);
		public MenuInflater MenuInflater => menuInflater ??= new MenuInflater (this);

		protected virtual void OnCreate (Bundle savedInstanceState) { }
		protected virtual void OnPostCreate (Bundle savedInstanceState) { }
		protected virtual void OnRestoreInstanceState (Bundle savedInstanceState) { }
		protected virtual void OnResume () { }
		protected virtual void OnPause () { }
		protected virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual void OnConfigurationChanged (Configuration newConfig) { }
		public virtual bool OnCreateOptionsMenu (IMenu menu) => true;
		public virtual bool OnPrepareOptionsMenu (IMenu menu) => true;
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;
		/// <summary>By default Back closes the activity.</summary>
		public virtual void OnBackPressed () => Finish ();

		public void SetContentView (int layoutResID) => SetContentView (LayoutInflater.Inflate (layoutResID, null));
		public void SetContentView (View view) => ContentView = view;
		public View FindViewById (int id) => ContentView?.FindViewById (id);
		public T FindViewById<T> (int id) where T : View => ContentView?.FindViewById<T> (id);

		/// <summary>The device starts the activity and, when it finishes, calls OnActivityResult with requestCode.</summary>
		public virtual void StartActivityForResult (Intent intent, int requestCode) { }
		public void SetResult (Result resultCode) => SetResult (resultCode, null);
		public void SetResult (Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
		public virtual void Finish () => IsFinishing = true;
		public void RunOnUiThread (Action action) => UiThread.Post (action);
		/// <summary>The device builds the options menu again.</summary>
		public virtual void InvalidateOptionsMenu () { }
	}
}
