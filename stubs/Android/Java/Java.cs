// Stands in for Mono.Android's Java.Lang, Java.Util and Java.Net types the app calls (String, ICharSequence, RuntimeException, TreeSet, URL).
using System.Collections.Generic;
using System.IO;
using System.Net.Http;

namespace Java.Lang
{
	public interface ICharSequence
	{
	}

	public class RuntimeException : Throwable
	{
		public RuntimeException (string message) : base (message) { }
	}

	public class String : Object, ICharSequence
	{
		readonly string value;
		public String (string value) { this.value = value; }
		public override string ToString () => value;
	}
}

namespace Java.Util
{
	/// <summary>An ordered set; takes plain values (the real one takes Java objects, converted from int implicitly).</summary>
	public class TreeSet : Java.Lang.Object
	{
		readonly SortedSet<object> items = new SortedSet<object> (Comparer<object>.Default);
		public bool Add (object item) => items.Add (item);
		public bool Contains (object item) => items.Contains (item);
	}
}

namespace Java.Net
{
	public class URL : Java.Lang.Object
	{
		static readonly HttpClient http = new HttpClient ();
		readonly string spec;
		public URL (string spec) { this.spec = spec; }
		/// <summary>Reads the whole resource over HTTP (Facebook's graph is the Facebook stand-in); fails as the real one does when it cannot be reached.</summary>
		public Stream OpenStream () => new System.Uri (spec).Host == "graph.facebook.com"
			? Facebook.FacebookClient.OpenGraph (new System.Uri (spec))
			: new MemoryStream (http.GetByteArrayAsync (spec).GetAwaiter ().GetResult ());
		public override string ToString () => spec;
	}
}
