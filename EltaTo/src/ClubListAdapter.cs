/*
 * Feeds a list view with club rows. The Source setter copies a new club list into the adapter's
 * own list and tells the view to redraw. GetView then fills a recycled or freshly inflated row
 * from that list by position.
 */
using System;
using System.Collections.Generic;
using EltaTo.Core;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using EltaTo.Droid;

namespace EltaTo
{
	public class ClubListAdapter : BaseAdapter<Club> {
		private readonly Activity _activity;
		private readonly List<Club> _source = new List<Club>();
		public ClubListAdapter(Activity _activity) {
			this._activity = _activity;
		}

		public List<Club> Source {
			get { return _source; }
			// The adapter keeps its own list instance and a new value is copied into it, so later
			// changes to the caller's list don't show until Source is set again.
			set { lock(_source) { _source.Clear (); _source.AddRange(value); NotifyDataSetChanged(); } }
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		public override Club this[int position] {  
			get { return _source[position]; }
		}

		public override int Count {
			get { return _source.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			ViewHolder holder;
			if (convertView == null) {
				holder = new ViewHolder ();
				convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate(Resource.Layout.ClubItem, null);
				holder.Name = convertView.FindViewById<TextView> (Resource.Id.clubName);
				holder.Fav = convertView.FindViewById<ImageView> (Resource.Id.fav);

				convertView.Tag = holder;
			} else {
				holder = (ViewHolder)convertView.Tag;
			}

			holder.Name.Text = _source[position].Name;
			holder.Fav.Selected = _source [position].Favourite;
			return convertView;
		}
		/// <summary>
		/// ViewHolder derives from Java.Lang.Object so it can be stored in View.Tag and found again
		/// when the row is recycled.
		/// </summary>
		private class ViewHolder : Java.Lang.Object
		{
			public TextView Name; public ImageView Fav;
		}
	}

}
