/*
 * Supplies favourite clubs to an Android list, with each row showing the club name and a flag
 * image. Source replaces the list contents and tells the list to redraw. GetView reuses rows
 * through a holder stored in the view's Tag and rebuilds the flag image for each row from the
 * club's community id.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using EltaTo.Droid;

namespace EltaTo
{
	public class ClubListAdapterFav : BaseAdapter<Club>
	{
		readonly Activity _activity;
		readonly List<Club> _source = new List<Club>();
		
		public ClubListAdapterFav(Activity _activity)
		{
			this._activity = _activity;
		}

		public List<Club> Source
		{
			get { return _source; }
			set {
				lock (_source) {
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
		
		public override Club this [int position] {
			get { return _source[position]; }
		}
		
		public override int Count {
			get { return _source.Count; }
		}
		
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			ViewHolder vHolder;


			//We have not yet created a view for this row, create one.
			if (convertView == null) {
				vHolder = new ViewHolder ();
				// Inflates through the activity EltaToApp reports as current, not the one given to
				// the constructor.
				convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate (Resource.Layout.fav_club_row, null);
				vHolder.Name = convertView.FindViewById<TextView> (Resource.Id.tvClubName);
				vHolder.Flag = convertView.FindViewById<FrameLayout> (Resource.Id.flFlagImage);
				convertView.Tag = vHolder;
			} else {
				//We are creating a view that we already have, but are reusing the old view and modifying its content.
				vHolder = (ViewHolder)convertView.Tag;
			}

			//Replace the content of this view from our list source
			vHolder.Name.Text = _source [position].Name;

			// With no current activity, the name is still set but the flag frame is left
			// untouched.
			if (EltaToApp.GetCurrentActivity () != null) {
				ImageView iv = new ImageView (Application.Context);

				// Community id 0 gets a fixed crest. Any other id indexes
				// ComunidadesManager.FlagList for a drawable name, which GetIdentifier turns into
				// a resource id in this package.
				if (_source [position].ComunidadId == 0) {
					iv.SetImageResource (Resource.Drawable.escudotkG);
				} else {
					int resID = EltaToApp.GetCurrentActivity ().Resources.GetIdentifier (ComunidadesManager.FlagList [_source [position].ComunidadId], "drawable", EltaToApp.GetCurrentActivity ().PackageName);
					iv.SetImageResource (resID);
				}

				// A recycled row still holds its earlier image, so the frame is emptied before the
				// new one is added; without this, flags would stack up.
				vHolder.Flag.RemoveAllViews ();
				vHolder.Flag.AddView (iv);
			}

			return convertView;
		}
		#endregion
		
		/// <summary>
		/// The Java.Lang.Object base lets it be stored in View.Tag.
		/// </summary>
		private class ViewHolder : Java.Lang.Object
		{
			public TextView  Name { get; set; }
			public FrameLayout Flag { get; set; }
		}
	}
}
