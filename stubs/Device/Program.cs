// The phone (DESIGN.md, "Start: the device"): loads the app, creates its Application with the data folder given on the
// command line, starts the MainLauncher activity, then reads one command a line and prints the screen as text after
// each, once the app is idle (UI queue empty, no HTTP request in flight, no background work).
// Usage: Device DATADIR   (commands: tap ID, item LISTID N, type ID TEXT, check ID, pick ID N, menu ID|home,
// tab N, dialog BUTTON|N, back, web URL, push key=value ..., notification, quit)
using System;
using System.Collections.Generic;
using DiagnosticListener = System.Diagnostics.DiagnosticListener;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Activity = Android.App.Activity;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;

static class Program
{
	static Application app;
	static Android.Content.Res.Resources Res => app.Resources;
	static int inFlight;

	static int Main (string[] args)
	{
		if (args.Length != 1) {
			Console.Error.WriteLine ("usage: Device DATADIR");
			return 2;
		}
		Console.OutputEncoding = new UTF8Encoding (false);
		AppDomain.CurrentDomain.UnhandledException += (s, e) => Stopped ((Exception)e.ExceptionObject);
		DiagnosticListener.AllListeners.Subscribe (new HttpCounter ());
		UiThread.Attach ();

		var assembly = Assembly.Load ("EltaTo");
		var type = assembly.GetTypes ().First (t => typeof (Application).IsAssignableFrom (t) && t.IsDefined (typeof (ApplicationAttribute)));
		app = (Application)Activator.CreateInstance (type, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
		app.Resources.Load (assembly);
		var dataDir = Directory.CreateDirectory (args [0]).FullName;
		app.PackageManager.GetPackageInfo (app.PackageName, 0).ApplicationInfo.DataDir = dataDir;
		var launcher = assembly.GetTypes ().First (t => t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true);
		UiThread.Post (() => {
			app.OnCreate ();
			app.StartActivity (new Intent (app, launcher) { Action = "android.intent.action.MAIN" }.AddFlags (ActivityFlags.NewTask));
		});
		Settle ();
		Print ();

		string line;
		while ((line = Console.ReadLine ()) != null) {
			line = line.Trim ();
			if (line == "" || line.StartsWith ("#"))
				continue;
			if (line == "quit")
				break;
			Console.WriteLine ("> " + line);
			try {
				UiThread.Post (Command (line));
			} catch (ArgumentException e) {
				Console.WriteLine ("?? " + e.Message);
			}
			Settle ();
			Print ();
		}
		return 0;
	}

	static void Stopped (Exception e)
	{
		Console.WriteLine ("!! EltaTo has stopped: " + e.GetType ().Name + ": " + e.Message);
		Console.Error.WriteLine (e);
		Console.Out.Flush ();
		Environment.Exit (1);
	}

	// ---- idle ----

	/// <summary>Runs the UI queue until it is empty and nothing else is going on, three looks in a row.</summary>
	static void Settle ()
	{
		var deadline = DateTime.UtcNow.AddSeconds (60);
		for (int quiet = 0; quiet < 3 && DateTime.UtcNow < deadline;) {
			bool ran;
			try {
				ran = UiThread.RunOne ();
			} catch (Exception e) {
				Stopped (e);
				return;
			}
			if (ran)
				quiet = 0;
			else if (Busy ()) {
				quiet = 0;
				Thread.Sleep (1);
			} else {
				quiet++;
				Thread.Sleep (5);
			}
		}
	}

	/// <summary>An HTTP request in flight, a work item waiting, or a pool thread at work.</summary>
	static bool Busy ()
	{
		ThreadPool.GetMaxThreads (out int max, out _);
		ThreadPool.GetAvailableThreads (out int free, out _);
		return Volatile.Read (ref inFlight) > 0 || ThreadPool.PendingWorkItemCount > 0 || max - free > 0;
	}

	/// <summary>Counts System.Net.Http's HttpRequestOut Start/Stop events.</summary>
	class HttpCounter : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
	{
		public void OnNext (DiagnosticListener listener)
		{
			if (listener.Name == "HttpHandlerDiagnosticListener")
				listener.Subscribe (this, name => name.StartsWith ("System.Net.Http.HttpRequestOut"));
		}

		public void OnNext (KeyValuePair<string, object> e)
		{
			if (e.Key.EndsWith (".Start"))
				Interlocked.Increment (ref inFlight);
			else if (e.Key.EndsWith (".Stop"))
				Interlocked.Decrement (ref inFlight);
		}

		public void OnCompleted () { }
		public void OnError (Exception error) { }
	}

	// ---- commands ----

	/// <summary>What a command does, to run on the UI queue; a command that names nothing on screen throws ArgumentException.</summary>
	static Action Command (string line)
	{
		var words = line.Split (' ', 3, StringSplitOptions.RemoveEmptyEntries);
		string Arg (int i) => words.Length > i ? words [i] : throw new ArgumentException ("missing argument: " + line);
		var top = Activity.Top;
		switch (words [0]) {
		case "tap":
			var view = Find (Arg (1));
			return () => view.PerformClick ();
		case "item":
			int n = int.Parse (Arg (2));
			if (Find (Arg (1)) is ViewGroup table && !(table is ListView)) { // a table's TableRows, in order
				var rows = new List<View> ();
				Walk (table, 0, (v, d) => { if (v is TableRow) rows.Add (v); return d; });
				var row = n >= 0 && n < rows.Count ? rows [n] : throw new ArgumentException ("no row " + n + " in " + Arg (1));
				return () => row.PerformClick ();
			}
			var list = Find<ListView> (Arg (1));
			if (list.Adapter == null || n < 0 || n >= list.Adapter.Count)
				throw new ArgumentException ("no row " + n + " in " + Arg (1));
			// Android's ListView passes the row view already on screen to its item-click listener.
			// Here a fresh row is built through GetView with no view to reuse, so a handler that
			// changes the clicked view changes that new one and not the shown row.
			return () => list.PerformItemClick (list.Adapter.GetView (n, null, list), n, list.Adapter.GetItemId (n));
		case "type":
			var edit = Find<EditText> (Arg (1));
			var text = words.Length > 2 ? words [2] : "";
			return () => edit.Text = text;
		case "check":
			var box = Find<CompoundButton> (Arg (1));
			// The command flips Checked itself and only then calls PerformClick. On Android, a
			// click on a CompoundButton does the toggling inside performClick.
			return () => { box.Checked = !box.Checked; box.PerformClick (); };
		case "pick":
			var picker = Find<NumberPicker> (Arg (1));
			int value = int.Parse (Arg (2));
			return () => picker.Value = value;
		case "menu":
			if (top == null || Activity.OtherApp != null)
				throw new ArgumentException ("no menu on screen");
			IMenuItem item = Arg (1) == "home" && HasHome (top)
				? new Android.Views.MenuItem { ItemId = Android.Resource.Id.Home }
				: top.Menu?.Items.FirstOrDefault (i => i.ItemId == Id (Arg (1))) ?? throw new ArgumentException ("no menu item " + Arg (1));
			return () => top.OnOptionsItemSelected (item);
		case "tab":
			var strip = Content ()?.OfType<com.refractored.PagerSlidingTabStrip> ().FirstOrDefault () ?? throw new ArgumentException ("no tabs on screen");
			int tab = int.Parse (Arg (1));
			if (tab < 0 || tab >= (strip.Pager?.Adapter?.Count ?? 0))
				throw new ArgumentException ("no tab " + tab);
			return () => strip.Tap (tab);
		case "dialog":
			var dialog = Dialog.Showing.LastOrDefault () as AlertDialog ?? throw new ArgumentException ("no dialog on screen");
			if (int.TryParse (Arg (1), out int k) && dialog.Items != null && k >= 0 && k < dialog.Items.Length)
				return () => {
					dialog.CheckedItems [k] = !dialog.CheckedItems [k];
					dialog.MultiChoiceHandler?.Invoke (dialog, new DialogMultiChoiceClickEventArgs (k, dialog.CheckedItems [k]));
				};
			var button = dialog.Buttons.FirstOrDefault (b => string.Equals (b.Value.Text, line.Substring (7).Trim (), StringComparison.OrdinalIgnoreCase));
			if (button.Value.Text == null)
				throw new ArgumentException ("no button " + Arg (1));
			// The dialog is dismissed before the button's handler runs. On Android, the button's
			// listener runs first and the dismissal comes after it.
			return () => {
				dialog.Dismiss ();
				button.Value.Handler?.Invoke (dialog, new DialogClickEventArgs ());
			};
		case "back":
			return () => {
				var drawer = Content ()?.OfType<DrawerLayout> ().FirstOrDefault (d => d.IsDrawerOpen (d.Drawer));
				// Back dismisses the top dialog whether or not it is cancelable. Android's back
				// key cancels a dialog only when it is cancelable and leaves it open otherwise.
				if (Dialog.Showing.Count > 0)
					Dialog.Showing.Last ().Dismiss ();
				else if (drawer != null)
					drawer.CloseDrawer (drawer.Drawer);
				else
					Activity.Back ();
			};
		case "web":
			var web = Content ()?.OfType<WebView> ().FirstOrDefault () ?? throw new ArgumentException ("no web view on screen");
			var url = Arg (1);
			return () => {
				web.LoadUrl (url);
				// OnPageFinished is called at once, with the URL given and no OnPageStarted before
				// it. Android calls onPageStarted first and onPageFinished only once the page has
				// loaded.
				web.WebViewClient?.OnPageFinished (web, url);
			};
		case "push":
			var push = new Intent (Gcm.Client.GcmClient.ActionReceive);
			foreach (var pair in line.Split (' ', StringSplitOptions.RemoveEmptyEntries).Skip (1).Select (p => p.Split ('=', 2)))
				push.PutExtra (pair [0], pair.Length > 1 ? pair [1] : "");
			return () => Gcm.Client.GcmClient.Broadcast (push);
		case "notification":
			var manager = (NotificationManager)app.GetSystemService (Context.NotificationService);
			if (!manager.Notifications.TryGetValue (manager.Last, out var note))
				throw new ArgumentException ("no notification");
			if (note.Flags.HasFlag (NotificationFlags.AutoCancel))
				manager.Notifications.Remove (manager.Last);
			return () => app.StartActivity (note.ContentIntent.Intent);
		}
		throw new ArgumentException ("unknown command: " + words [0]);
	}

	/// <summary>The action bar shows the home button, which "menu home" presses.</summary>
	static bool HasHome (Activity activity) => activity.ActionBar.DisplayHomeAsUpEnabled || activity.ActionBar.HomeButtonEnabled;

	static int Id (string name) =>
		int.TryParse (name, out int n) ? n
		: name == "list" ? Android.Resource.Id.List
		: Res.GetIdentifier (name, "id", null) is int id && id != 0 ? id : throw new ArgumentException ("no id " + name);

	static T Find<T> (string name) where T : View =>
		Find (name) as T ?? throw new ArgumentException (name + " is not a " + typeof (T).Name);

	static View Find (string name)
	{
		int id = Id (name);
		return Content ()?.FirstOrDefault (v => v.Id == id) ?? throw new ArgumentException ("no view " + name + " on screen");
	}

	/// <summary>The views on show, in order: the top activity's content, when no other app covers it.</summary>
	static List<View> Content ()
	{
		var views = new List<View> ();
		if (Activity.OtherApp == null && Activity.Top?.ContentView is View root)
			Walk (root, 0, (v, d) => { views.Add (v); return d; });
		return views;
	}

	/// <summary>Visits the visible views: a closed drawer, a flipper's other pages and views not Visible are not on show.</summary>
	static void Walk (View v, int depth, Func<View, int, int> visit)
	{
		if (v.Visibility != ViewStates.Visible)
			return;
		depth = visit (v, depth);
		if (v is ViewFlipper flipper && flipper.ChildCount > 0)
			Walk (flipper.GetChildAt (flipper.DisplayedChild), depth, visit);
		else if (v is Android.Support.V4.View.ViewPager pager) {
			if (pager.CurrentPage != null)
				Walk (pager.CurrentPage, depth, visit);
		} else if (v is DrawerLayout drawer) {
			foreach (var child in drawer.Children.ToList ())
				if (child != drawer.Drawer || drawer.IsDrawerOpen (child))
					Walk (child, depth, visit);
		} else if (v is ViewGroup group && !(v is TableRow))
			foreach (var child in group.Children.ToList ())
				Walk (child, depth, visit);
	}

	// ---- screen ----

	static void Print ()
	{
		var o = new StringBuilder ();
		var top = Activity.Top;
		if (Activity.OtherApp != null)
			o.AppendLine ("=== other app: " + OtherApp (Activity.OtherApp));
		else if (top == null)
			o.AppendLine ("=== home screen (EltaTo closed)");
		else {
			o.Append ("=== " + top.GetType ().Name + " \"" + (top.ActionBar.Title ?? top.Title) + "\"");
			o.AppendLine (top.ActionBar.Background is Drawable bar ? " bar " + Image (bar) : "");
			var menu = (HasHome (top) ? new [] { "home" } : new string [0])
				.Concat (top.Menu?.Items.Select (i => "[" + Res.NameOf (i.ItemId) + "] \"" + i.Title + "\"" + (i.Icon != 0 ? " " + Res.NameOf (i.Icon) : "")) ?? new string [0]);
			if (menu.Any ())
				o.AppendLine ("menu: " + string.Join (", ", menu));
			if (top.ContentView != null)
				Walk (top.ContentView, 0, (v, d) => {
					var text = Describe (v);
					if (text != null)
						o.Append (' ', 2 * d).AppendLine (text);
					if (v is ListView list)
						Rows (list, d + 1, o);
					return text != null ? d + 1 : d;
				});
			foreach (var dialog in Dialog.Showing.OfType<AlertDialog> ()) {
				o.AppendLine ("dialog \"" + dialog.Title + "\"" + (dialog.Message != null ? ": " + dialog.Message : ""));
				for (int i = 0; i < (dialog.Items?.Length ?? 0); i++)
					o.AppendLine ("  #" + i + " " + (dialog.CheckedItems [i] ? "[x] " : "[ ] ") + dialog.Items [i]);
				o.AppendLine ("  buttons: " + string.Join (", ", dialog.Buttons.OrderBy (b => b.Key).Select (b => "\"" + b.Value.Text + "\"")));
			}
		}
		lock (Toast.Shown) {
			foreach (var toast in Toast.Shown)
				o.AppendLine ("toast: " + toast.Text);
			Toast.Shown.Clear ();
		}
		var manager = (NotificationManager)app.GetSystemService (Context.NotificationService);
		foreach (var note in manager.Notifications.Values)
			o.AppendLine ("notification: " + note.ContentTitle + ": " + note.ContentText);
		Console.Write (o.Append ('\n').ToString ());
		Console.Out.Flush ();
	}

	/// <summary>A list's rows, each built through its adapter's GetView as Android does, on one line.</summary>
	static void Rows (ListView list, int depth, StringBuilder o)
	{
		int count = list.Adapter?.Count ?? 0;
		if (count == 0 && list.EmptyText != null)
			o.Append (' ', 2 * depth).AppendLine ("(empty) \"" + list.EmptyText + "\"");
		for (int i = 0; i < count; i++)
			o.Append (' ', 2 * depth).AppendLine ("#" + i + " " + Line (new [] { list.Adapter.GetView (i, null, list) }));
	}

	/// <summary>What the visible views in these trees show, on one line (a list row, a table row's cells).</summary>
	static string Line (IEnumerable<View> roots)
	{
		var parts = new List<string> ();
		foreach (var root in roots)
			Walk (root, 0, (v, d) => { if (Describe (v) is string s) parts.Add (s); return d; });
		return string.Join (" ", parts);
	}

	/// <summary>"[id] Type "text"" for a view that has an id or something to show; null for the rest.</summary>
	static string Describe (View v)
	{
		var id = v.Id == View.NoId ? "" : "[" + (Res.NameOf (v.Id) ?? v.Id.ToString ()) + "] ";
		var type = v.GetType ().Name;
		switch (v) {
		case TableRow row:
			return id + type + ": " + Line (row.Children);
		case CompoundButton box:
			return id + type + " \"" + box.Text + "\" " + (box.Checked ? "[x]" : "[ ]");
		case TextView text:
			var bg = text.Background is ColorDrawable c && c.Color.ToArgb () != -1 ? " bg " + Image (c) : "";
			return id != "" || text.Text != "" ? id + type + " \"" + text.Text?.Replace ("\n", "\\n") + "\"" + bg : null;
		case ImageView image:
			return id != "" || image.Drawable != null ? id + type + (image.Drawable != null ? " " + Image (image.Drawable) : "") + (image.Selected ? " (selected)" : "") : null;
		case com.refractored.PagerSlidingTabStrip strip:
			var adapter = strip.Pager?.Adapter;
			return id + type + ": " + string.Join (" | ", Enumerable.Range (0, adapter?.Count ?? 0)
				.Select (i => i == strip.Pager.CurrentItem ? "[" + i + " " + adapter.GetPageTitleFormatted (i) + "]" : i + " " + adapter.GetPageTitleFormatted (i)));
		case ListView list when list.SelectedItemPosition >= 0:
			return id + type + " (at #" + list.SelectedItemPosition + ")";
		case Android.Gms.Ads.AdView ad:
			return id + "AdView (banner " + ad.AdUnitId + ")";
		case WebView web:
			return id + type + " " + web.Url;
		case NumberPicker picker:
			return id + type + " " + picker.Value;
		default:
			return id != "" ? id + type : null;
		}
	}

	static string Image (Drawable d) =>
		d.ResourceId != 0 ? Res.NameOf (d.ResourceId) : d.SourceName ?? (d is ColorDrawable c ? c.Color.Name ?? c.Color.ToString () : d.GetType ().Name);

	/// <summary>What the other app shows: the chooser, then the mail, share or store screen the intent opens.</summary>
	static string OtherApp (Intent intent)
	{
		var s = "";
		if (intent.Action == Intent.ActionChooser) {
			s = "chooser \"" + intent.GetStringExtra (Intent.ExtraTitle) + "\" -> ";
			intent = intent.Extras.Get<Intent> (Intent.ExtraIntent, null);
		}
		string Extra (string name) => (intent.Extras?.Get<object> (name, null) is string [] a ? string.Join (", ", a) : intent.GetStringExtra (name))?.Replace ("\n", "\\n");
		if (intent.Action == Intent.ActionSend && intent.Type == "message/rfc822")
			return s + "e-mail to " + Extra (Intent.ExtraEmail) + (Extra (Intent.ExtraSubject) is string subject ? " subject \"" + subject + "\"" : "");
		if (intent.Action == Intent.ActionSend)
			return s + "share " + intent.Type + " subject \"" + Extra (Intent.ExtraSubject) + "\" text \"" + Extra (Intent.ExtraText) + "\"";
		if (intent.Action == Intent.ActionView)
			return s + (intent.Data.ToString ().Contains ("play.google.com") ? "Play Store " : "browser ") + intent.Data;
		return s + intent.Action;
	}
}
