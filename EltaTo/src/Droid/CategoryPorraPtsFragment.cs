/*
 * Lists users with their points in a ListFragment. OnCreate builds a PtsPorraCategoryAdapter once
 * and fills it from DataManager.Instance.PtsPorra. The adapter copies that list into its own and
 * builds one row per entry, reusing row views through a holder kept in each view's Tag.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;

using EltaTo.Core;

// Adaptador para la sección de la porra
namespace EltaTo.Droid
{
	public class CategoryPorraPtsFragment : Android.Support.V4.App.ListFragment
	{
		/// <summary>
		/// Typed view of the base ListAdapter; the getter casts, so it only works while the base
		/// holds a PtsPorraCategoryAdapter.
		/// </summary>
		public PtsPorraCategoryAdapter ListAdapter 
		{
			get { return (PtsPorraCategoryAdapter) base.ListAdapter; }
			private set { base.ListAdapter = value; }
		}
		
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			// Only builds an adapter when none is set; an adapter that is already set keeps its
			// data.
			if (ListAdapter == null) 
			{
				ListAdapter = new PtsPorraCategoryAdapter(EltaToApp.GetCurrentActivity());
				ListAdapter.Source = DataManager.Instance.PtsPorra;
			}
		}
	}

	public class PtsPorraCategoryAdapter : BaseAdapter<UserPoints> 
	{
		/// <summary>
		/// Derives from Java.Lang.Object so that it can be stored in View.Tag.
		/// </summary>
		private class ViewHolder : Java.Lang.Object
		{
			public TextView Name;
			public TextView Pts;
		}

		readonly Android.App.Activity _activity;
		readonly List<UserPoints> _source = new List<UserPoints> ();

		public PtsPorraCategoryAdapter (Android.App.Activity _activity)
		{
			this._activity = _activity;
		}

		public List<UserPoints> Source 
		{
			get { return _source; }
			set 
			{
				// Copies the items into the adapter's own list rather than keeping the caller's
				// list, then notifies the list view; the lock keeps the clear and the refill
				// together against another setter.
				lock (_source) {
					_source.Clear ();
					_source.AddRange (value);
					NotifyDataSetChanged ();
				}
			}
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override UserPoints this [int position] 
		{
			get { return _source [position]; }
		}

		public override int Count {
			get { return _source.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			ViewHolder holder;
			// A new row is inflated and its two TextViews are looked up only once; a recycled row
			// takes them from its Tag.
			if (convertView == null) {
				holder = new ViewHolder();
				convertView = _activity.LayoutInflater.Inflate(Resource.Layout.PtsPorraListItem, null);
				holder.Name = convertView.FindViewById<TextView>(Resource.Id.TvName);
				holder.Pts = convertView.FindViewById<TextView>(Resource.Id.TvPorraPtsYour);
				convertView.Tag = holder;
			} else {
				holder = (ViewHolder) convertView.Tag;
			}

			holder.Name.Text = _source[position].UserName;
			holder.Pts.Text = _source [position].Points;

			return convertView;
		}
	}
}
