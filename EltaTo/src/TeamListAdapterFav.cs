/*
 * Lists favourite teams, one row per Team showing the category name, the team name and a flag.
 * Assigning Source replaces the contents and refreshes the list. GetView reuses rows through a
 * ViewHolder kept in each view's Tag and builds a new flag image on every call.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using EltaTo.Droid;

namespace EltaTo
{
	public class TeamListAdapterFav : BaseAdapter<Team>
	{
		
		readonly List<Team>  _source = new List<Team> ();
		readonly Activity _activity;
		
		
		public TeamListAdapterFav (Activity _activity)
		{
			this._activity = _activity;

		}
		public List<Team> Source
		{
			get
			{
				return _source;
			}
			
			set
			{
				// Only this setter takes the lock; Count, the indexer and GetView read the list
				// without it.
				lock(_source)
				{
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
		
		public override Team this [int position]
		{
			get { return _source[position];  }
		}
		
		public override int Count
		{
			get { return _source.Count; }
		}
		
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			ViewHolder holder;
			// Any non-null convertView is treated as a row from this adapter and its Tag is cast
			// back to a ViewHolder.
			if (convertView == null) {
				holder = new ViewHolder ();
				// The row is inflated from the current activity, so this needs EltaToApp to have
				// a current activity set.
				convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate (Resource.Layout.cell_teamfavlist, null);
				holder.Category = convertView.FindViewById<TextView> (Resource.Id.txtCategory);
				holder.Name = convertView.FindViewById<TextView> (Resource.Id.txtName);
				holder.Flag = convertView.FindViewById<FrameLayout> (Resource.Id.country_flag);
				
				
				convertView.Tag = holder;
			} else {
				holder = (ViewHolder)convertView.Tag;
			}
			
			holder.Category.Text = _source [position].NombreCategoria;
			holder.Name.Text = _source [position].Name;
			
			// Without a current activity the flag is not redrawn, so a recycled row keeps the flag
			// of the team it showed before.
			if (EltaToApp.GetCurrentActivity() != null) {
				
				ImageView img = new ImageView(Android.App.Application.Context);

				// A ComunidadId of 0 shows the clubZone image. Any other value looks up a drawable
				// name in ComunidadesManager.FlagList by ComunidadId and resolves it by name.
				if(_source[position].ComunidadId==0)
					img.SetImageResource (Resource.Drawable.clubZone);
				else
				{
					int resID = EltaToApp.GetCurrentActivity().Resources.GetIdentifier(ComunidadesManager.FlagList[_source[position].ComunidadId], "drawable",EltaToApp.GetCurrentActivity().PackageName);
					img.SetImageResource (resID);
				}


				// The frame is cleared before the new image is added, so a recycled row ends up
				// with exactly one flag.
				holder.Flag.RemoveAllViews ();
				holder.Flag.AddView (img);
				
			}
			
			return convertView;
		}

		/// <summary>
		/// The holder derives from Java.Lang.Object so it can be stored in View.Tag.
		/// </summary>
		private class ViewHolder : Java.Lang.Object
		{
			public TextView Name;
			public TextView Category;
			public FrameLayout Flag;
			
		}
		
	}
}
