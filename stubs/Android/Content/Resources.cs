// Stands in for Mono.Android's Android.Content.Res (Resources, Configuration) and the framework ids in Android.Resource.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Content.Res
{
	/// <summary>The app's resources: ids from its generated Resource class, values and files from the Resources folder beside its assembly.</summary>
	public class Resources : Java.Lang.Object
	{
		readonly Dictionary<string, int> ids = new Dictionary<string, int> ();
		readonly Dictionary<int, string> names = new Dictionary<int, string> {
			{ Android.Resource.Id.Home, "id/home" }, { Android.Resource.Id.List, "id/list" }, { Android.Resource.Color.Transparent, "color/transparent" } };
		readonly Dictionary<int, object> values = new Dictionary<int, object> ();
		string folder;

		public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics ();

		/// <summary>Reads the app's Resource class (nested Layout, Id, String...) and its values files.</summary>
		internal void Load (Assembly app)
		{
			values [Android.Resource.Color.Transparent] = new Color (0);
			folder = Path.Combine (Path.GetDirectoryName (app.Location), "Resources");
			var r = app.GetTypes ().First (t => t.Name == "Resource" && t.GetNestedType ("Layout") != null);
			foreach (var kind in r.GetNestedTypes ())
				foreach (var f in kind.GetFields (BindingFlags.Public | BindingFlags.Static).Where (f => f.IsLiteral)) {
					var key = kind.Name.ToLowerInvariant () + "/" + f.Name;
					ids [key] = (int)f.GetRawConstantValue ();
					names [ids [key]] = key;
				}
			foreach (var file in Directory.GetFiles (Path.Combine (folder, "values"), "*.xml"))
				foreach (var e in XDocument.Load (file).Root.Elements ()) {
					var kind = e.Name.LocalName == "string-array" ? "array" : e.Name.LocalName;
					if (ids.TryGetValue (kind + "/" + (string)e.Attribute ("name"), out var id))
						values [id] = kind == "array" ? e.Elements ("item").Select (i => i.Value).ToArray ()
							: kind == "color" ? new Color (Color.ParseColor (e.Value.Trim ()), (string)e.Attribute ("name")) : (object)e.Value;
				}
		}

		/// <summary>"type/name" of a resource id, or null.</summary>
		internal string KeyOf (int id) => names.TryGetValue (id, out var n) ? n : null;
		internal string NameOf (int id) => KeyOf (id) is string key ? key.Substring (key.IndexOf ('/') + 1) : null;
		/// <summary>The XML file of a layout or menu id.</summary>
		internal XElement Xml (int id) => KeyOf (id) is string key ? XDocument.Load (Path.Combine (folder, key + ".xml")).Root
			: throw new NotFoundException (id);
		/// <summary>The id an XML reference ("@+id/x", "@drawable/y") names; a plain text gives 0.</summary>
		internal int IdOf (string reference)
		{
			if (reference == null || !reference.StartsWith ("@"))
				return 0;
			var key = reference.TrimStart ('@', '+');
			return ids.TryGetValue (key, out var id) ? id : throw new InvalidOperationException ("no resource " + reference);
		}
		internal string Text (string value) => value != null && value.StartsWith ("@string/") ? GetString (IdOf (value)) : value;

		public int GetIdentifier (string name, string defType, string defPackage) => ids.TryGetValue (defType + "/" + name, out var id) ? id : 0;
		public Color GetColor (int id) => Get<Color> (id);
		public string GetString (int id) => Get<string> (id);
		public string[] GetStringArray (int id) => Get<string[]> (id);
		public Drawable GetDrawable (int id) => KeyOf (id)?.StartsWith ("drawable/") == true ? new Drawable { ResourceId = id } : throw new NotFoundException (id);

		T Get<T> (int id) => values.TryGetValue (id, out var v) && v is T t ? t : throw new NotFoundException (id);

		public class NotFoundException : Exception
		{
			public NotFoundException (int id) : base ("Resource ID #0x" + id.ToString ("x")) { }
		}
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
			public const int List = 16908298;
		}

		public static class Color
		{
			public const int Transparent = 17170445;
		}
	}
}
