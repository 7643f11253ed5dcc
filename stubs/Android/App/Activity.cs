// Stands in for Mono.Android's Android.App Application, Activity, ActionBar and the manifest attributes: only the members the app calls or overrides.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
	}

	public enum ActionBarNavigationMode
	{
		Standard = 0,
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

	/// <summary>An activity in the one task the app runs in; starting, finishing and Back go through the UI queue in Android's order.</summary>
	public class Activity : Context
	{
		/// <summary>The task's back stack, the top last.</summary>
		internal static readonly List<Activity> Stack = new List<Activity> ();
		/// <summary>Another app's screen (a chooser, the mail app, the store) over the task, or null.</summary>
		internal static Intent OtherApp;
		internal static Activity Top => Stack.LastOrDefault ();

		LayoutInflater layoutInflater;
		MenuInflater menuInflater;
		Activity caller;
		int requestCode = -1;
		bool resumed;
		internal Menu Menu;
		internal readonly List<(int Container, IFragment Fragment)> Fragments = new List<(int, IFragment)> ();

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
		/// <summary>
		/// The view is only kept for FindViewById here, while Android also attaches it to the
		/// window.
		/// </summary>
		public void SetContentView (View view) => ContentView = view;
		public View FindViewById (int id) => ContentView?.FindViewById (id);
		public T FindViewById<T> (int id) where T : View => ContentView?.FindViewById<T> (id);

		/// <summary>When the started activity finishes, this one gets OnActivityResult with requestCode.</summary>
		public virtual void StartActivityForResult (Intent intent, int requestCode) => Start (intent, this, requestCode);
		public void SetResult (Result resultCode) => SetResult (resultCode, null);
		public void SetResult (Result resultCode, Intent data) { ResultCode = resultCode; ResultData = data; }
		/// <summary>Android runs the action at once on the UI thread and posts it from any other.</summary>
		public void RunOnUiThread (Action action) { if (UiThread.IsCurrent) action (); else UiThread.Post (action); }
		/// <summary>The menu is built again, on the UI queue.</summary>
		public virtual void InvalidateOptionsMenu () => UiThread.Post (() => { if (Stack.Contains (this)) CreateMenu (); });

		public virtual void Finish ()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			UiThread.Post (() => {
				bool wasTop = Top == this;
				Destroy ();
				if (!wasTop || Top == null)
					return;
				if (requestCode >= 0 && caller == Top)
					caller.OnActivityResult (requestCode, ResultCode, ResultData);
				if (OtherApp == null)
					Top.Resume ();
			});
		}

		/// <summary>Starts an activity of the app, or shows the other app an implicit intent opens.</summary>
		internal static void Start (Intent intent, Activity from, int requestCode) => UiThread.Post (() => {
			var top = Top;
			top?.Pause ();
			if (intent.Component == null) {
				OtherApp = intent;
				return;
			}
			// ClearTask takes effect here on its own, while Android honours it only together with
			// NewTask.
			if (intent.Flags.HasFlag (ActivityFlags.ClearTask))
				foreach (var a in Stack.ToList ())
					a.Destroy ();
			else if (intent.Flags.HasFlag (ActivityFlags.ClearTop) && Stack.FindLastIndex (a => a.GetType () == intent.Component) is int i && i >= 0)
				foreach (var a in Stack.Skip (i).ToList ())
					a.Destroy ();
			if (top != null && Stack.Contains (top) && top.GetType ().GetCustomAttribute<ActivityAttribute> ()?.NoHistory == true)
				top.Destroy ();
			var activity = (Activity)Activator.CreateInstance (intent.Component);
			activity.Intent = intent;
			activity.Title = intent.Component.GetCustomAttribute<ActivityAttribute> ()?.Label;
			activity.caller = from;
			activity.requestCode = requestCode;
			Stack.Add (activity);
			// The saved state is always null here, and OnStart and OnRestoreInstanceState are
			// never called, unlike Android, which calls OnStart between OnCreate and OnPostCreate.
			activity.OnCreate (null);
			activity.OnPostCreate (null);
			activity.Resume ();
		});

		/// <summary>Back: another app's screen closes first, then the activity decides.</summary>
		internal static void Back ()
		{
			if (OtherApp != null) {
				OtherApp = null;
				Top?.Resume ();
			} else
				Top?.OnBackPressed ();
		}

		internal void Resume ()
		{
			if (resumed)
				return;
			resumed = true;
			OnResume ();
			if (Menu == null)
				CreateMenu ();
			UiThread.Post (() => { if (Stack.Contains (this)) ContentView?.Layout (); });
		}

		void CreateMenu ()
		{
			Menu = new Menu ();
			if (OnCreateOptionsMenu (Menu))
				OnPrepareOptionsMenu (Menu);
		}

		internal void Pause ()
		{
			if (!resumed)
				return;
			resumed = false;
			OnPause ();
		}

		void Destroy ()
		{
			Pause ();
			// Only OnPause runs on the way out here, while Android also calls OnStop and
			// OnDestroy.
			IsFinishing = true;
			Stack.Remove (this);
			foreach (var f in Fragments.ToList ())
				f.Fragment.Detach ();
			Fragments.Clear ();
		}
	}
}
