/*
 * Feeds a grouped list of categories to an Android list and turns it into a sectioned list with a
 * header row before each group. Assigning Source copies the categories. AddSeparatorItems then
 * duplicates the first category of each group and records that index as a separator.
 * GetItemViewType reads those indices, and GetView inflates and fills either a header row showing
 * the group or an item row showing the name and favourite state. Input must already be ordered by
 * group, because only neighbouring categories are compared.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Views.Animations;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using EltaTo.Droid;

namespace EltaTo
{
	public class CategoryListAdapter : BaseAdapter<Category>
	{
		private const int TYPE_ITEM = 0;
		private const int TYPE_SEPARATOR = 1;
		/// <summary>
		/// ListView keeps a separate recycle pool for each view type, so ViewTypeCount must report
		/// both types; otherwise a header view could be handed back for an item row.
		/// </summary>
		static int TYPE_MAX_COUNT = 2;

		readonly Activity _activity;

		View HeaderRow;
		View convertView;
		
		readonly List<Category> _source = new List<Category>();
		
		public CategoryListAdapter(Activity _activity)
		{
			this._activity = _activity;
		}

		/// <summary>
		/// Indices in _source that are header rows, filled by AddSeparatorItems and read by
		/// GetItemViewType.
		/// </summary>
		Java.Util.TreeSet mSeparatorsSet;

		public List<Category> Source
		{
			get { return _source; }
			// The list is rebuilt in place, so the same List instance is kept. Separators are
			// added only when there is at least one category, since AddSeparatorItems reads
			// element 0.
			set {
				lock (_source) {
					_source.Clear();
					_source.AddRange (value);

					if (_source.Count > 0) {
						AddSeparatorItems ();
					}
					NotifyDataSetChanged ();
				}
			}
		}

		/// <summary>
		/// Works in place: after a copy is inserted at i, the loop moves to i+1, where the copy and
		/// the original are compared and match, so each group gets one header. For A1, A2, B1 the
		/// list becomes A1, A1, A2, B1, B1 with separators 0 and 3, and Count becomes 5.
		/// </summary>
		public void AddSeparatorItems ()
		{
			// Añadimos elementos separadores
			// Duplicamos primer elemento (Separadr)
			Source.Insert (0, Source [0]);
			// El primer elemento es un separador
			mSeparatorsSet = new Java.Util.TreeSet ();
			mSeparatorsSet.Add (0);
			// Comparamos los elementos de 2 en 2 y si son disitntos añadimos un separador en el siguiente
			for (int i = 1; i < Source.Count; i++) {
				Category c1 = Source [i - 1];
				Category c2 = Source [i];
				if (!c1.Group.Equals (c2.Group)) {
					mSeparatorsSet.Add (i);
					Source.Insert (i, c2);
				}
			}
		}

		public override int GetItemViewType (int position)
		{
			return mSeparatorsSet.Contains (position) == false ? TYPE_ITEM : TYPE_SEPARATOR;
		}

		public override int ViewTypeCount {
			get {
				return TYPE_MAX_COUNT;
			}
		}
		
		#region implemented abstract members of BaseAdapter
		
		public override long GetItemId (int position)
		{
			return position;
		}
		
		public override Category this [int position] {
			get { return _source [position]; }
		}
		
		public override int Count {
			get { return _source.Count; }
		}
		
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			ViewHolder vHolder;


			// Because views are recycled per type, a non-null convertView was built for this same
			// type, and its Tag holds the holder fields that type needs.
			int type = GetItemViewType (position);

			if (convertView == null) {
				vHolder = new ViewHolder ();
				switch (type) {
				case TYPE_ITEM:
					convertView = _activity.LayoutInflater.Inflate (Resource.Layout.category_row, null);
					vHolder.Name = convertView.FindViewById<TextView> (Resource.Id.tvText);
					vHolder.Favourite = convertView.FindViewById<ImageView> (Resource.Id.ivFav);
					break;
				case TYPE_SEPARATOR:
					convertView = _activity.LayoutInflater.Inflate (Resource.Layout.calendarTableRow, null);
					vHolder.HeaderText = convertView.FindViewById<TextView> (Resource.Id.tvHour);
					break;
				}

				convertView.Tag = vHolder;

			} else {
				//We are creating a view that we already have, but are reusing the old view and modifying its content.
				vHolder = (ViewHolder)convertView.Tag;
			}

			//Replace the content of this view from our list source
			switch (type) {
			// Header rows show the category's Group; item rows show its name, with the favourite
			// flag passed through the image's selected state.
			case TYPE_ITEM:
				vHolder.Name.Text = _source [position].Name;
				vHolder.Favourite.Selected = _source [position].Favourite;
				break;
			case TYPE_SEPARATOR:
				vHolder.HeaderText.Text = _source [position].Group;
				break;
			}

			// Cambiamos los colores de las filas vecinas
			if (position % 2 == 0)
				convertView.SetBackgroundDrawable (EltaToApp.GetCurrentActivity ().Resources.GetDrawable (Resource.Drawable.comm_background1));
			else
				convertView.SetBackgroundDrawable (EltaToApp.GetCurrentActivity ().Resources.GetDrawable (Resource.Drawable.comm_background2));

			return convertView;
		}
		#endregion
		
		/// <summary>
		/// Derives from Java.Lang.Object so it can be stored in View.Tag.
		/// </summary>
		private class ViewHolder : Java.Lang.Object
		{
			public TextView Name { get; set; }
			public TextView  HeaderText { get; set; }
			public ImageView Favourite { get; set; }
		}
	}
}
