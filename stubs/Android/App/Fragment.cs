// Stands in for Mono.Android's Android.App fragments (Fragment, ListFragment, FragmentManager, FragmentTransaction): only the members the app calls or overrides.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	/// <summary>What the two fragment kinds (Android.App, Support v4) share: a transaction adds, replaces and removes them.</summary>
	internal interface IFragment
	{
		void Attach (Activity activity, ViewGroup container);
		void Detach ();
		/// <summary>The activity resumed (true) or paused (false).</summary>
		void Resumed (bool resumed) { }

		/// <summary>Replace takes out what the container holds; the view goes into the container the id finds in the activity.</summary>
		static void Run (Activity activity, IEnumerable<(string Op, int Container, IFragment Fragment)> ops)
		{
			foreach (var (op, id, fragment) in ops) {
				foreach (var old in activity.Fragments.Where (f => op == "remove" ? f.Fragment == fragment : op == "replace" && f.Container == id).ToList ()) {
					old.Fragment.Detach ();
					activity.Fragments.Remove (old);
				}
				if (op == "remove")
					continue;
				var container = activity.FindViewById<ViewGroup> (id) ?? throw new ArgumentException ("No view found for id 0x" + id.ToString ("x") + " for fragment " + fragment);
				fragment.Attach (activity, container);
				activity.Fragments.Add ((id, fragment));
			}
		}
	}

	public class Fragment : Java.Lang.Object, Android.App.IFragment
	{
		/// <summary>The activity it is attached to, set when it is added; null before.</summary>
		public Activity Activity { get; internal set; }
		public View View { get; internal set; }
		public Bundle Arguments { get; set; }
		public FragmentManager FragmentManager => Activity?.FragmentManager;
		public Resources Resources => Context.AppResources;

		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnDestroyView () { }

		public void StartActivity (Intent intent) => Activity.StartActivity (intent);

		void Android.App.IFragment.Attach (Android.App.Activity activity, ViewGroup container)
		{
			Activity = (Activity)activity;
			OnCreate (null);
			View = OnCreateView (Activity.LayoutInflater, container, null);
			if (View != null) {
				container.AddView (View);
				OnViewCreated (View, null);
			}
			OnActivityCreated (null);
		}

		void Android.App.IFragment.Detach ()
		{
			OnDestroyView ();
			View?.Parent?.RemoveView (View);
			View = null;
			Activity = null;
		}
	}

	/// <summary>Shows its adapter in a ListView it makes itself; a tap on a row calls OnListItemClick.</summary>
	public class ListFragment : Fragment
	{
		IListAdapter adapter;

		public IListAdapter ListAdapter {
			get => adapter;
			set { adapter = value; if (ListView != null) ListView.Adapter = value; }
		}
		public ListView ListView { get; private set; }
		public string EmptyText { get; private set; }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var list = new ListView (inflater.Context) { Adapter = adapter, Id = Android.Resource.Id.List, EmptyText = EmptyText };
			list.ItemClick += (sender, e) => OnListItemClick (list, e.View, e.Position, e.Id);
			return ListView = list;
		}

		public virtual void OnListItemClick (ListView l, View v, int position, long id) { }
		public void SetEmptyText (string text) { EmptyText = text; if (ListView != null) ListView.EmptyText = text; }
		public void SetSelection (int position) => ListView.SetSelection (position);
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal FragmentManager (Activity activity) { Activity = activity; }

		public Activity Activity { get; }

		public FragmentTransaction BeginTransaction () => new FragmentTransaction (this);
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		internal FragmentTransaction (FragmentManager manager) { this.manager = manager; }

		/// <summary>The steps in order: "add", "replace" or "remove", the container view id (0 for remove) and the fragment.</summary>
		public List<(string Op, int ContainerViewId, Fragment Fragment)> Operations { get; } = new List<(string, int, Fragment)> ();

		public FragmentTransaction Add (int containerViewId, Fragment fragment) { Operations.Add (("add", containerViewId, fragment)); return this; }
		public FragmentTransaction Replace (int containerViewId, Fragment fragment) { Operations.Add (("replace", containerViewId, fragment)); return this; }
		public FragmentTransaction Remove (Fragment fragment) { Operations.Add (("remove", 0, fragment)); return this; }
		/// <summary>The steps run in order on the UI queue.</summary>
		public int Commit ()
		{
			Android.OS.UiThread.Post (() => Android.App.IFragment.Run (manager.Activity, Operations.Select (o => (o.Op, o.ContainerViewId, (Android.App.IFragment)o.Fragment))));
			return 0;
		}
		public int CommitAllowingStateLoss () => Commit ();
	}
}
