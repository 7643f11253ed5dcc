// Stands in for Mono.Android's Android.Views: View, ViewGroup, LayoutInflater and menus; only the members the app calls.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8,
	}

	[Flags]
	public enum GravityFlags
	{
		Start = 8388611,
	}

	public class View : Java.Lang.Object
	{
		public const int NoId = -1;

		public View (Context context) { Context = context; }

		public Context Context { get; }
		public int Id { get; set; } = NoId;
		public ViewStates Visibility { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public bool Selected { get; set; }
		public Drawable Background { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }

		public event EventHandler Click;
		public bool PerformClick () { Click?.Invoke (this, EventArgs.Empty); return Click != null; }

		public void SetBackgroundDrawable (Drawable d) => Background = d;
		public void SetBackgroundColor (Color color) => Background = new ColorDrawable (color);
		public void Invalidate () { }
		public bool Post (Action action) { Android.OS.UiThread.Post (action); return true; }

		public View FindViewById (int id) => Find (id);
		public T FindViewById<T> (int id) where T : View => (T)Find (id);
		internal virtual View Find (int id) => Id == id ? this : null;
	}

	public class ViewGroup : View
	{
		readonly List<View> children = new List<View> ();

		public ViewGroup (Context context) : base (context) { }

		public int ChildCount => children.Count;
		public View GetChildAt (int index) => children [index];
		public void AddView (View child) => children.Add (child);
		public void RemoveAllViews () => children.Clear ();

		internal override View Find (int id)
		{
			if (Id == id)
				return this;
			foreach (var child in children) {
				var found = child.Find (id);
				if (found != null)
					return found;
			}
			return null;
		}

		public class LayoutParams : Java.Lang.Object
		{
			public LayoutParams (int width, int height) { Width = width; Height = height; }
			public int Width { get; set; }
			public int Height { get; set; }
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		public LayoutInflater (Context context) { Context = context; }

		public Context Context { get; }

		public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

		/// <summary>Builds the views of a layout resource; reading the layout XML comes with the device.</summary>
		public View Inflate (int resource, ViewGroup root, bool attachToRoot) =>
			throw new NotImplementedException ("layout " + resource + ": inflating layouts comes with the device");
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		IMenuItem SetIcon (int iconRes);
	}

	public interface IMenu
	{
		IMenuItem FindItem (int id);
	}

	public class MenuInflater : Java.Lang.Object
	{
		public MenuInflater (Context context) { Context = context; }

		public Context Context { get; }

		/// <summary>Adds a menu resource's items to the menu; reading the menu XML comes with the device.</summary>
		public void Inflate (int menuRes, IMenu menu) =>
			throw new NotImplementedException ("menu " + menuRes + ": inflating menus comes with the device");
	}
}
