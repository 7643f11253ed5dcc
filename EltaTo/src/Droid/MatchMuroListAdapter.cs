/*
 * Feeds the match wall list. It copies a message list into its own store and renders each message
 * with one of three row types, chosen from the message's Tipo and IsOwnMsg. Rows are recycled per
 * type through a ViewHolder kept in the view's Tag, so widget lookups happen only when a row is
 * first inflated. Setting Source replaces the contents and tells the list to redraw.
 */
using System;
using Android.Widget;
using Android.Views;
using System.Collections.Generic;
using Android.App;
using EltaTo.Core;
using Android.Support.V4.App;
using EltaTo.Droid;
using Java.Util;

namespace EltaTo.Droid
{
	[Activity (Label = "MatchMuroListAdapter")]
	public class MatchMuroListAdapter : BaseAdapter<MuroMsg>
	{
		/// <summary>
		/// The setter copies elements into this list rather than keeping the caller's list, so
		/// later changes to the caller's list show only when Source is set again.
		/// </summary>
		private readonly List<MuroMsg> _source = new List<MuroMsg> ();
		/// <summary>
		/// Must equal the number of distinct values GetItemViewType returns (0, 1 and 2), because
		/// the list view keeps a recycle pool for each type below this count.
		/// </summary>
		private static int TYPE_MAX_COUNT = 3;
		private const int TYPE_FROM = 0;
		private const int TYPE_YOU = 1;
		private const int TYPE_FTK = 2;

		/// <summary>
		/// Holds the three text views of one inflated row. It extends Java.Lang.Object so it can be
		/// stored in View.Tag.
		/// </summary>
		class ViewHolder : Java.Lang.Object
		{
			public TextView Msg;
			public TextView UserName;
			public TextView Timestamp;
		}

		private View HeaderRow;
		private View convertView;
		private int startPos;
		private int mSeparatorCount;
		private MatchMsgListFragment listView;
		private Java.Util.TreeSet mSeparatorsSet;
		
		public MatchMuroListAdapter (MatchMsgListFragment listView)
		{
			this.listView = listView;
		}
		
				public List<MuroMsg> Source {
			get{ return _source; }
			set {
				// Clears, copies and notifies while holding the lock on the list itself. A null
				// value leaves the list empty.
				lock (_source) {
					_source.Clear ();
					if (value != null)
						_source.AddRange (value);
					NotifyDataSetChanged ();
				}
		}

		}

		public override int GetItemViewType (int position)
		{
			// Tipo 1 takes precedence: such a message gets TYPE_FTK whether or not it is the
			// user's own. Otherwise IsOwnMsg picks between TYPE_YOU and TYPE_FROM.
			if (_source [position].Tipo == 1)
			{
				return TYPE_FTK;
			} else if (!_source [position].IsOwnMsg)
			{
				return TYPE_FROM;
			}
			else
				return TYPE_YOU;
	}
	    
		public override int ViewTypeCount
		{
			get { return TYPE_MAX_COUNT; }
		}

		public override long GetItemId (int position)
		{
			return position;
		}

		public override MuroMsg this [int position]
		{
			get
			{
				return _source [position];
			}
		}

		public override int Count
		{
			get { return _source.Count; }
		}

		        /// <summary>
		        /// Inflates a layout only when no recycled view is given. The list view passes back
		        /// views of the same type, so the cached holder fits. TYPE_FTK reuses the
		        /// incoming-message layout and its ids.
		        /// </summary>
		        public override View GetView (int position, View convertView, ViewGroup parent)
		        {
			            ViewHolder holder = null;
			            int type = GetItemViewType (position);
			            if (convertView == null)
			            {
			                holder = new ViewHolder ();
			                switch (type)
			                {
			                    case TYPE_FROM:
			                    case TYPE_FTK:
								convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate (Resource.Layout.MatchMuroListItemFrom, null);
			                        holder.UserName = (TextView)convertView.FindViewById (Resource.Id.TVFromUsername);
			                        holder.Msg = (TextView)convertView.FindViewById (Resource.Id.TVFromMsg);
									holder.Timestamp = convertView.FindViewById<TextView>(Resource.Id.TVFromTimestamp);
			                        break;
			                    case TYPE_YOU:
									convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate(Resource.Layout.MatchMuroListItemYou, null);
			                        holder.UserName = (TextView)convertView.FindViewById (Resource.Id.TVYouUsername);
			                        holder.Msg = (TextView)convertView.FindViewById (Resource.Id.TVFromMsg);
									holder.Timestamp = convertView.FindViewById<TextView>(Resource.Id.TVYouTimestamp);
			                        break;
			                }
			                convertView.Tag = holder;
			            }
			            else
			            {
			                holder = (ViewHolder)convertView.Tag;
			            }
					// The types differ only in the name shown: the sender's UserName, the fixed
					// "Tú" for own messages, or the fixed app name for type 2. The timestamp is
					// the short date plus the long time in the current culture.
					switch (type)
					{
					case TYPE_FROM:
					
						holder.UserName.Text = _source [position].UserName;
						holder.Msg.Text = _source [position].MsgText;
						holder.Timestamp.Text = _source[position].MsgTimestamp.ToShortDateString() + " " + _source[position].MsgTimestamp.ToLongTimeString();
						break;
					case TYPE_YOU:
					holder.UserName.Text = "Tú";
					holder.Msg.Text = _source [position].MsgText;
					holder.Timestamp.Text = _source[position].MsgTimestamp.ToShortDateString() + " " + _source[position].MsgTimestamp.ToLongTimeString();
						break;
					case TYPE_FTK:
						holder.UserName.Text = "EltaTo";
						holder.Msg.Text = _source [position].MsgText;
						holder.Timestamp.Text = _source[position].MsgTimestamp.ToShortDateString() + " " + _source[position].MsgTimestamp.ToLongTimeString();
						break;
					}
			            return convertView;
			        }
	}
}
