using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using EltaTo.Droid;

namespace EltaTo
{
	/// <summary>
	/// Adapter for favourite categories, showing the name and a flag for the category's comunidad.
	/// </summary>
	public class CategoryListAdapterFav : BaseAdapter<Category>
	{
		readonly Activity _activity;
		readonly List<Category> _source = new List<Category>();

		public CategoryListAdapterFav(Activity _activity)
		{
			this._activity = _activity;
		}

		public List<Category> Source
		{
			get { return _source; }
			set {
				lock (_source) {
					// Copies into the adapter's own list, so later changes to the caller's list do
					// not show until Source is set again.
					_source.Clear();
					_source.AddRange (value);
					NotifyDataSetChanged ();
				}
			}
		}

		#region implemented abstract members of BaseAdapter

		public override long GetItemId (int position)
		{
			return position;
		}

		public override Category this [int position] {
			get { return _source[position]; }
		}

		public override int Count {
			get { return _source.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			ViewHolder vHolder;

			if (convertView == null) {
				vHolder = new ViewHolder ();
				convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate (Resource.Layout.fav_category_row, null);
				vHolder.Name = convertView.FindViewById<TextView> (Resource.Id.tvCategoryName);
				vHolder.Flag = convertView.FindViewById<FrameLayout> (Resource.Id.flCategoryFlag);
				convertView.Tag = vHolder;
			} else {
				vHolder = (ViewHolder)convertView.Tag;
			}

			vHolder.Name.Text = _source [position].Name;

			if (EltaToApp.GetCurrentActivity () != null) {
				ImageView iv = new ImageView (Application.Context);

				// Comunidad id 0 (national categories) uses the club-zone drawable, as the team
				// screen does beside its category; any other id is an index into FlagList.
				if (_source [position].ComunidadId == 0) {
					iv.SetImageResource (Resource.Drawable.clubZone);
				} else {
					int resID = EltaToApp.GetCurrentActivity ().Resources.GetIdentifier (ComunidadesManager.FlagList [_source [position].ComunidadId], "drawable", EltaToApp.GetCurrentActivity ().PackageName);
					iv.SetImageResource (resID);
				}

				// A recycled row already holds a flag view, so it is removed first.
				vHolder.Flag.RemoveAllViews ();
				vHolder.Flag.AddView (iv);
			}

			return convertView;
		}
		#endregion

		private class ViewHolder : Java.Lang.Object
		{
			public TextView Name { get; set; }
			public FrameLayout Flag { get; set; }
		}
	}
}
