// Stands in for Mono.Android's Android.App fragments (Fragment, ListFragment, FragmentManager, FragmentTransaction): only the members the app calls or overrides.
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
	public class Fragment : Java.Lang.Object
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
			var list = new ListView (inflater.Context) { Adapter = adapter };
			list.ItemClick += (sender, e) => OnListItemClick (list, e.View, e.Position, e.Id);
			return ListView = list;
		}

		public virtual void OnListItemClick (ListView l, View v, int position, long id) { }
		public void SetEmptyText (string text) => EmptyText = text;
		public void SetSelection (int position) => ListView.SetSelection (position);
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal FragmentManager (Activity activity) { Activity = activity; }

		public Activity Activity { get; }
		/// <summary>Committed transactions waiting to run; the device runs them on its UI queue.</summary>
		public List<FragmentTransaction> Pending { get; } = new List<FragmentTransaction> ();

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
		public int Commit () { manager.Pending.Add (this); return manager.Pending.Count; }
		public int CommitAllowingStateLoss () => Commit ();
	}
}
