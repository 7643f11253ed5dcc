// Stands in for Mono.Android's Android.App fragments (Fragment, ListFragment, FragmentManager, FragmentTransaction), built on FragmentBase and FragmentTransactionBase, which the Support v4 ones share: only the members the app calls or overrides.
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

	/// <summary>What a fragment of either kind is: the activity it is attached to, its view and the lifecycle calls the app
	/// overrides, which a transaction, a pager and the activity's destroy drive. TActivity is the kind's activity.</summary>
	public class FragmentBase<TActivity> : Java.Lang.Object, IFragment where TActivity : Activity
	{
		/// <summary>The activity it is attached to, set when it is added; null before.</summary>
		public TActivity Activity { get; internal set; }
		public View View { get; internal set; }
		public Bundle Arguments { get; set; }
		public Resources Resources => Context.AppResources;

		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnViewCreated (View view, Bundle savedInstanceState) { }
		public virtual void OnActivityCreated (Bundle savedInstanceState) { }
		public virtual void OnDestroyView () { }

		public void StartActivity (Intent intent) => Activity.StartActivity (intent);

		bool created, hasView;

		/// <summary>Added, or attached again by a pager (then its view is made again, without OnCreate).</summary>
		void IFragment.Attach (Activity activity, ViewGroup container)
		{
			Activity = (TActivity)activity;
			if (!created) {
				created = true;
				OnCreate (null);
			}
			hasView = true;
			View = OnCreateView (Activity.LayoutInflater, container, null);
			if (View != null) {
				container.AddView (View);
				OnViewCreated (View, null);
			}
			OnActivityCreated (null);
		}

		/// <summary>A pager's detach: the view goes, the fragment stays with its activity.</summary>
		internal void DestroyView ()
		{
			if (!hasView)
				return;
			hasView = false;
			OnDestroyView ();
			View?.Parent?.RemoveView (View);
			View = null;
		}

		void IFragment.Detach ()
		{
			DestroyView ();
			created = false;
			Activity = null;
		}
	}

	public class Fragment : FragmentBase<Activity>
	{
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
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal FragmentManager (Activity activity) { Activity = activity; }

		public Activity Activity { get; }

		public FragmentTransaction BeginTransaction () => new FragmentTransaction (this);
	}

	/// <summary>What a transaction of either kind is: steps kept in order and run on Commit. TTransaction is the kind's
	/// transaction (what Add, Replace and Remove give back), TFragment the kind's fragment.</summary>
	public class FragmentTransactionBase<TTransaction, TFragment> : Java.Lang.Object
		where TTransaction : FragmentTransactionBase<TTransaction, TFragment> where TFragment : class
	{
		readonly Activity activity;
		internal FragmentTransactionBase (Activity activity) { this.activity = activity; }

		/// <summary>The steps in order: "add", "replace" or "remove", the container view id (0 for remove) and the fragment.</summary>
		public List<(string Op, int ContainerViewId, TFragment Fragment)> Operations { get; } = new List<(string, int, TFragment)> ();

		public TTransaction Add (int containerViewId, TFragment fragment) => Step ("add", containerViewId, fragment);
		public TTransaction Replace (int containerViewId, TFragment fragment) => Step ("replace", containerViewId, fragment);
		public TTransaction Remove (TFragment fragment) => Step ("remove", 0, fragment);
		TTransaction Step (string op, int containerViewId, TFragment fragment) { Operations.Add ((op, containerViewId, fragment)); return (TTransaction)this; }
		/// <summary>The steps run in order on the UI queue.</summary>
		public int Commit ()
		{
			Android.OS.UiThread.Post (() => IFragment.Run (activity, Operations.Select (o => (o.Op, o.ContainerViewId, (IFragment)o.Fragment))));
			return 0;
		}
		public int CommitAllowingStateLoss () => Commit ();
	}

	public class FragmentTransaction : FragmentTransactionBase<FragmentTransaction, Fragment>
	{
		internal FragmentTransaction (FragmentManager manager) : base (manager.Activity) { }
	}
}
