// Stands in for Mono.Android's Android.Widget views and Toast: only the members the app calls.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;

namespace Android.Widget
{
	public class TextView : View
	{
		public TextView (Context context) : base (context) { }
		public string Text { get; set; } = "";
		public Typeface Typeface { get; set; }
		/// <summary>
		/// The colour is ignored in this stub, unlike Android, which changes the text's colour.
		/// </summary>
		public void SetTextColor (Color color) { }
	}

	public class EditText : TextView { public EditText (Context context) : base (context) { } }
	public class Button : TextView { public Button (Context context) : base (context) { } }

	public class CompoundButton : Button
	{
		public CompoundButton (Context context) : base (context) { }
		public bool Checked { get; set; }
	}

	public class CheckBox : CompoundButton { public CheckBox (Context context) : base (context) { } }

	public class ImageView : View
	{
		public ImageView (Context context) : base (context) { }
		/// <summary>What the view shows: a resource (ResourceId) or a drawable (e.g. a BitmapDrawable read from a URL).</summary>
		public Drawable Drawable { get; private set; }
		public void SetImageResource (int resId) => Drawable = new Drawable { ResourceId = resId };
		public void SetImageDrawable (Drawable drawable) => Drawable = drawable;
	}

	public class FrameLayout : ViewGroup { public FrameLayout (Context context) : base (context) { } }
	public class LinearLayout : ViewGroup { public LinearLayout (Context context) : base (context) { } }
	public class RelativeLayout : ViewGroup { public RelativeLayout (Context context) : base (context) { } }
	public class ScrollView : FrameLayout { public ScrollView (Context context) : base (context) { } }
	public class TableLayout : LinearLayout { public TableLayout (Context context) : base (context) { } }
	public class TableRow : LinearLayout { public TableRow (Context context) : base (context) { } }

	public class ViewFlipper : FrameLayout
	{
		public ViewFlipper (Context context) : base (context) { }
		/// <summary>Index of the child on show; after the last comes the first again.</summary>
		public int DisplayedChild { get; set; }
		public void ShowNext () => DisplayedChild = DisplayedChild + 1 >= ChildCount ? 0 : DisplayedChild + 1;
	}

	public class NumberPicker : LinearLayout
	{
		int value;
		public NumberPicker (Context context) : base (context) { }
		public int MinValue { get; set; }
		public int MaxValue { get; set; }
		public bool WrapSelectorWheel { get; set; }
		/// <summary>Kept within MinValue..MaxValue, as on Android.</summary>
		public int Value { get => value; set => this.value = Math.Max (MinValue, Math.Min (MaxValue, value)); }
	}

	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	public class Toast : Java.Lang.Object
	{
		Toast (string text) { Text = text; }

		public string Text { get; }

		/// <summary>
		/// Context and duration are dropped here, unlike Android, where the duration sets how long
		/// the toast stays up.
		/// </summary>
		public static Toast MakeText (Context context, string text, ToastLength duration) => new Toast (text);
		/// <summary>Toasts shown since the screen was last drawn.</summary>
		internal static readonly System.Collections.Generic.List<Toast> Shown = new System.Collections.Generic.List<Toast> ();
		/// <summary>
		/// Show only records the toast in Shown; nothing is displayed, unlike Android.
		/// </summary>
		public void Show () { lock (Shown) Shown.Add (this); }
	}
}
