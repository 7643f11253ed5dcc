// Stands in for Mono.Android's Android.Widget adapters and list views: only the members the app calls or overrides.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Widget
{
	public interface IListAdapter
	{
		int Count { get; }
		long GetItemId (int position);
		View GetView (int position, View convertView, ViewGroup parent);
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
	{
		public abstract int Count { get; }
		public abstract long GetItemId (int position);
		public abstract View GetView (int position, View convertView, ViewGroup parent);
		public virtual int GetItemViewType (int position) => 0;
		public virtual int ViewTypeCount => 1;
		/// <summary>Lists build their rows through GetView each time they are drawn, so there is nothing to refresh here.</summary>
		public virtual void NotifyDataSetChanged () { }
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this [int position] { get; }
	}

	/// <summary>One row per item: the resource is a TextView that shows the item's text.</summary>
	public class ArrayAdapter<T> : BaseAdapter<T>
	{
		readonly Context context;
		readonly int resource;
		readonly List<T> objects;

		public ArrayAdapter (Context context, int textViewResourceId, T[] objects)
		{
			this.context = context;
			resource = textViewResourceId;
			this.objects = new List<T> (objects);
		}

		public override T this [int position] => objects [position];
		public override int Count => objects.Count;
		public override long GetItemId (int position) => position;

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var view = (TextView)(convertView ?? new LayoutInflater (context).Inflate (resource, parent, false));
			view.Text = objects [position]?.ToString ();
			return view;
		}
	}

	public abstract class AdapterView : ViewGroup
	{
		protected AdapterView (Context context) : base (context) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;

		public bool PerformItemClick (View view, int position, long id)
		{
			ItemClick?.Invoke (this, new ItemClickEventArgs (view, position, id));
			return ItemClick != null;
		}

		public class ItemClickEventArgs : EventArgs
		{
			public ItemClickEventArgs (View view, int position, long id) { View = view; Position = position; Id = id; }
			public View View { get; }
			public int Position { get; }
			public long Id { get; }
		}
	}

	public class ListView : AdapterView
	{
		public ListView (Context context) : base (context) { }

		public IListAdapter Adapter { get; set; }
		/// <summary>What a list fragment shows while its list has no rows.</summary>
		internal string EmptyText { get; set; }
		public int SelectedItemPosition { get; private set; } = -1;

		public void SetItemChecked (int position, bool value) { }

		public void SetSelection (int position) => SelectedItemPosition = position;
	}
}
