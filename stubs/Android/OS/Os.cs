// Stands in for Mono.Android's Android.OS (Bundle), Android.Util (TypedValue, DisplayMetrics), Android.Net (Uri) and Android.Preferences.
using System.Collections.Generic;
using Android.Content;

namespace Android.OS
{
	/// <summary>The UI thread's queue. Until the device runs one, posted work runs at once.</summary>
	internal static class UiThread
	{
		internal static void Post (System.Action action) => action ();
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
		Px = 0,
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
