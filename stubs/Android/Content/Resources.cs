// Stands in for Mono.Android's Android.Content.Res (Resources, Configuration) and the framework ids in Android.Resource.
using System;
using System.Collections.Generic;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
	/// <summary>The app's resources: plain tables that whoever loads the resources fills.</summary>
	public class Resources : Java.Lang.Object
	{
		/// <summary>Ids by "type/name", e.g. "drawable/ab_bg_1".</summary>
		public Dictionary<string, int> Identifiers { get; } = new Dictionary<string, int> ();
		public Dictionary<int, Color> Colors { get; } = new Dictionary<int, Color> ();
		public Dictionary<int, string[]> StringArrays { get; } = new Dictionary<int, string[]> ();
		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics ();

		public int GetIdentifier (string name, string defType, string defPackage) => Identifiers.TryGetValue (defType + "/" + name, out var id) ? id : 0;
		public Color GetColor (int id) => Colors.TryGetValue (id, out var c) ? c : default (Color);
		public Drawable GetDrawable (int id) => new Drawable { ResourceId = id };
		public string[] GetStringArray (int id) => StringArrays.TryGetValue (id, out var a) ? a : new string[0];
	}

	public class Configuration : Java.Lang.Object
	{
	}
}

namespace Android
{
	/// <summary>Framework resource ids, with Android's own values.</summary>
	public static class Resource
	{
		public static class Id
		{
			public const int Home = 16908332;
		}

		public static class Color
		{
			public const int Transparent = 17170445;
		}
	}
}
