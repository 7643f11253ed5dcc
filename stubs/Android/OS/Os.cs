// Stands in for Mono.Android's Android.OS (Bundle), Android.Util (TypedValue, DisplayMetrics), Android.Net (Uri) and Android.Preferences.
using System.Collections.Generic;
using Android.Content;

namespace Android.OS
{
	/// <summary>The UI thread's message queue: work posted from any thread runs in order on the thread that runs the queue.</summary>
	internal static class UiThread
	{
		static readonly Queue<System.Action> queue = new Queue<System.Action> ();
		internal static System.Threading.Thread Thread;

		internal static bool IsCurrent => System.Threading.Thread.CurrentThread == Thread;
		internal static void Post (System.Action action) { lock (queue) queue.Enqueue (action); }

		/// <summary>Makes the calling thread the UI thread, with a synchronization context that posts here, as Android's looper does.</summary>
		internal static void Attach ()
		{
			Thread = System.Threading.Thread.CurrentThread;
			System.Threading.SynchronizationContext.SetSynchronizationContext (new Context ());
		}

		/// <summary>Runs the next posted item; false when there is none.</summary>
		internal static bool RunOne ()
		{
			System.Action action;
			lock (queue) {
				if (queue.Count == 0)
					return false;
				action = queue.Dequeue ();
			}
			action ();
			return true;
		}

		class Context : System.Threading.SynchronizationContext
		{
			public override void Post (System.Threading.SendOrPostCallback d, object state) => UiThread.Post (() => d (state));
			public override System.Threading.SynchronizationContext CreateCopy () => this;
		}
	}

	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();

		internal void Put (string key, object value) => values [key] = value;
		/// <summary>A missing key or a value of another type gives the default, as on Android.</summary>
		internal T Get<T> (string key, T defaultValue) => values.TryGetValue (key, out var v) && v is T t ? t : defaultValue;

		public void PutInt (string key, int value) => Put (key, value);
		public int GetInt (string key) => Get (key, 0);
		public string GetString (string key) => Get<string> (key, null);
	}
}

namespace Android.Util
{
	public enum ComplexUnitType
	{
		Dip = 1,
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; } = 1f;
	}

	public class TypedValue : Java.Lang.Object
	{
		public static float ApplyDimension (ComplexUnitType unit, float value, DisplayMetrics metrics) => unit == ComplexUnitType.Dip ? value * metrics.Density : value;
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string text;
		Uri (string text) { this.text = text; }
		public static Uri Parse (string uriString) => new Uri (uriString);
		public override string ToString () => text;
	}
}

namespace Android.Preferences
{
	public static class PreferenceManager
	{
		static readonly SharedPreferences preferences = new SharedPreferences ();
		public static ISharedPreferences GetDefaultSharedPreferences (Context context) => preferences;

		/// <summary>The app never writes preferences, so every read gives its default.</summary>
		class SharedPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
		{
			public int GetInt (string key, int defValue) => defValue;
			public ISharedPreferencesEditor Edit () => this;
		}
	}
}
