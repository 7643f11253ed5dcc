/*
 * Feeds a list view with a category's teams: setting Source replaces the whole list under a lock
 * and tells the view to redraw, and GetView fills one row per team with its name and crest. A row
 * view is inflated only when none is offered for reuse. Its two child views are kept in a holder
 * on the view's Tag, so a reused row skips the lookups.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;

namespace EltaTo.Droid
{
	/// <summary>
	/// Adapter for the Equipos tab of a category: each team's crest and name.
	/// </summary>
	public class TeamsCategoryAdapter : BaseAdapter<Team>
	{
		readonly Activity _activity;
		readonly List<Team> _source = new List<Team>();

		public TeamsCategoryAdapter(Activity _activity)
		{
			this._activity = _activity;
		}

		public List<Team> Source
		{
			get { return _source; }
			// The list the adapter holds is kept and refilled from value rather than replaced, so
			// later changes to the caller's list do not reach the adapter until Source is set
			// again.
			set {
				lock (_source) {
					_source.Clear();
					_source.AddRange (value);
					NotifyDataSetChanged ();
				}
			}
		}

		#region implemented abstract members of BaseAdapter

		/// <summary>
		/// The position is the id, so the same team gets a different id once Source is reordered or
		/// replaced.
		/// </summary>
		public override long GetItemId (int position)
		{
			return position;
		}

		public override Team this [int position] {
			get { return _source[position]; }
		}

		public override int Count {
			get { return _source.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			ViewHolder holder;

			if (convertView == null) {
				holder = new ViewHolder ();
				convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate (Resource.Layout.teams_category_row, null);
				holder.Escudo = convertView.FindViewById<ImageView> (Resource.Id.imgEscudo);
				holder.Name = convertView.FindViewById<TextView> (Resource.Id.txtEquipo);
				convertView.Tag = holder;
			} else {
				holder = (ViewHolder)convertView.Tag;
			}

			// The name and the crest are both set on every call, because a reused row still shows
			// the previous team's until they are overwritten.
			holder.Name.Text = _source [position].Name;

			// Crest paths of 7 characters or fewer name no image, as on the team screen; those
			// rows show the generic crest.
			if (_source [position].EscudoPath != null && _source [position].EscudoPath.Length > 7)
				holder.Escudo.SetUrlDrawable ("http://www.teamcrests.example/fotos/" + _source [position].EscudoPath);
			else
				holder.Escudo.SetImageResource (Resource.Drawable.escudotkG);

			return convertView;
		}
		#endregion

		private class ViewHolder : Java.Lang.Object
		{
			public ImageView Escudo { get; set; }
			public TextView Name { get; set; }
		}
	}
}
