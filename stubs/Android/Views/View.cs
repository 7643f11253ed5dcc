// Stands in for Mono.Android's Android.Views: View, ViewGroup, LayoutInflater and menus; only the members the app calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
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

		/// <summary>
		/// The context is dropped in this stub; on Android a view keeps it as its Context.
		/// </summary>
		public View (Context context) { }

		public int Id { get; set; } = NoId;
		public ViewStates Visibility { get; set; }
		public Java.Lang.Object Tag { get; set; }
		public bool Selected { get; set; }
		public Drawable Background { get; set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public ViewGroup Parent { get; internal set; }

		public event EventHandler Click;
		public bool PerformClick () { Click?.Invoke (this, EventArgs.Empty); return Click != null; }

		public void SetBackgroundDrawable (Drawable d) => Background = d;
		public void SetBackgroundColor (Color color) => Background = new ColorDrawable (color);
		/// <summary>
		/// Does nothing in this stub; on Android it schedules a redraw of the view.
		/// </summary>
		public void Invalidate () { }
		public bool Post (Action action) { Android.OS.UiThread.Post (action); return true; }

		public View FindViewById (int id) => Find (id);
		public T FindViewById<T> (int id) where T : View => (T)Find (id);
		internal virtual View Find (int id) => Id == id ? this : null;
		/// <summary>A layout pass over the view tree (the activity runs one after it resumed).</summary>
		internal virtual void Layout () { }
	}

	public class ViewGroup : View
	{
		readonly List<View> children = new List<View> ();

		public ViewGroup (Context context) : base (context) { }

		public int ChildCount => children.Count;
		public View GetChildAt (int index) => children [index];
		internal IReadOnlyList<View> Children => children;
		public void AddView (View child) { children.Add (child); child.Parent = this; }
		public void RemoveView (View view) { children.Remove (view); view.Parent = null; }
		public void RemoveAllViews () { foreach (var c in children) c.Parent = null; children.Clear (); }
		internal override void Layout () { foreach (var c in children.ToList ()) c.Layout (); }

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
			/// <summary>
			/// Width and height are ignored in this stub, unlike Android, which stores them in
			/// Width and Height.
			/// </summary>
			public LayoutParams (int width, int height) { }
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		public LayoutInflater (Context context) { Context = context; }

		public Context Context { get; }

		public View Inflate (int resource, ViewGroup root) => Inflate (resource, root, root != null);

		/// <summary>Builds the views of a layout file: each tag makes the view class of its name, with its id, text and the like.</summary>
		public View Inflate (int resource, ViewGroup root, bool attachToRoot)
		{
			var view = Build (Context.Resources.Xml (resource));
			// When not attaching, root is ignored in this stub; on Android it still supplies the
			// layout parameters of the returned view.
			if (root == null || !attachToRoot)
				return view;
			root.AddView (view);
			return root;
		}

		View Build (XElement e)
		{
			var tag = e.Name.LocalName;
			var type = typeof (View).Assembly.GetTypes ().FirstOrDefault (t => typeof (View).IsAssignableFrom (t) && (tag.Contains ('.')
				? string.Equals (t.FullName, tag, StringComparison.OrdinalIgnoreCase)
				: t.Name == tag && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views" || t.Namespace == "Android.Webkit")))
				?? throw new InvalidOperationException ("Binary XML file: Error inflating class " + tag);
			var view = (View)Activator.CreateInstance (type, Context);
			var res = Context.Resources;
			string Attr (string name) => (string)e.Attributes ().FirstOrDefault (a => a.Name.LocalName == name);
			if (Attr ("id") is string id)
				view.Id = res.IdOf (id);
			if (view is Android.Widget.TextView tv && Attr ("text") is string text)
				tv.Text = res.Text (text);
			if (view is Android.Widget.ImageView iv && Attr ("src") is string src)
				iv.SetImageResource (res.IdOf (src));
			if (view is Android.Widget.CompoundButton cb)
				cb.Checked = Attr ("checked") == "true";
			view.Visibility = Attr ("visibility") == "gone" ? ViewStates.Gone : Attr ("visibility") == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			foreach (var child in e.Elements ())
				((ViewGroup)view).AddView (Build (child));
			return view;
		}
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

	/// <summary>An options menu: the items in order, as the action bar shows them.</summary>
	internal class Menu : IMenu
	{
		internal readonly List<MenuItem> Items = new List<MenuItem> ();
		public IMenuItem FindItem (int id) => Items.FirstOrDefault (i => i.ItemId == id);
	}

	internal class MenuItem : Java.Lang.Object, IMenuItem
	{
		public int ItemId { get; set; }
		public string Title { get; set; }
		public int Icon { get; set; }
		public IMenuItem SetIcon (int iconRes) { Icon = iconRes; return this; }
	}

	public class MenuInflater : Java.Lang.Object
	{
		public MenuInflater (Context context) { Context = context; }

		public Context Context { get; }

		/// <summary>Adds the items of a menu file (id, title, icon) to the menu.</summary>
		public void Inflate (int menuRes, IMenu menu)
		{
			var res = Context.Resources;
			foreach (var item in Context.Resources.Xml (menuRes).Elements ()) {
				string Attr (string name) => (string)item.Attributes ().FirstOrDefault (a => a.Name.LocalName == name);
				((Menu)menu).Items.Add (new MenuItem { ItemId = res.IdOf (Attr ("id")), Title = res.Text (Attr ("title")), Icon = res.IdOf (Attr ("icon")) });
			}
		}
	}
}
