/*
 * Shows a match calendar with a date header in front of each run of same-dated matches. Setting
 * Source copies the matches in, and AddSeparatorItems inserts a copy of a match before each new
 * date and records those indices in mSeparatorsSet. GetItemViewType reads that set so GetView
 * inflates and fills either a header row or a match row, each recycled through a ViewHolder in the
 * row's Tag. While building, it also scrolls the fragment's list toward the first upcoming row.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Graphics;
using EltaTo.Core;
using EltaTo.Core.Helpers;
using Java.Lang;
using Java.Util;

namespace EltaTo.Droid
{
	[Activity (Label = "CalendarioListAdapter")]			
	public class CalendarioListAdapter : BaseAdapter<Match> {

		const int TYPE_ITEM      = 0;
		const int TYPE_SEPARATOR = 1;
		const int TYPE_MAX_COUNT = TYPE_SEPARATOR + 1;

		View HeaderRow;
		View convertView;
		int startPos;

		private int mSeparatorCount = 0;
		CalendarioListFragment listView;
		TreeSet mSeparatorsSet;

		private readonly List<Match> _source = new List<Match>();

		public CalendarioListAdapter(CalendarioListFragment listView)
		{
			this.listView = listView;
		}

		public List<Match> Source {
			get {
				return _source;
			}
			// A null value leaves the list empty. An empty list skips the separator pass, and with
			// Count at 0 the list view asks for no rows.
			set { lock(_source) {
					_source.Clear (); 
					if (_source != null && value != null) {
						_source.AddRange (value);
						if (_source.Count > 0) {
							AddSeparatorItems ();
						}
					}
					NotifyDataSetChanged ();	
				} }
		}

		/// <summary>
		/// Header rows are duplicates of the match they precede, so GetView reads their Fecha. The
		/// indices in mSeparatorsSet must equal the headers' final positions in Source.
		/// </summary>
		public void AddSeparatorItems(){
			// Row 0 is always a header: a copy of the first match goes in front of it.
			Source.Insert (0, Source [0]);
			mSeparatorsSet = new TreeSet ();
			mSeparatorCount = 0;
			mSeparatorsSet.Add (0);
				
			startPos = -1;

			// The loop runs over the growing list. After a header is inserted at m, the next pass
			// compares that copy with the original of the same date, so no second header is added.
			// Example: matches dated A, A, B become header A, A, A, header B, B, with headers at 0
			// and 3.
			for (int m = 1; m < Source.Count; m++) {
				// startPos is set once, at the first row dated later than the start of yesterday.
				// If that row begins a new date, its header is inserted at the same index, so the
				// selection lands on the header. Any exception from SetSelection is discarded.
				if (DateTime.Compare(Source[m].Fecha, DateTime.Today.AddDays(-1)) > 0 && startPos < 0) {
					startPos = m + mSeparatorCount;
					try{
					listView.SetSelection (startPos);
					}catch(System.Exception) {
					}
				}
		        
				Match partido_prev = Source [m-1];	        
				Match partido = Source [m];		        
				// Fecha values are compared whole, so any difference between neighbours starts a
				// new header.
				if (!partido_prev.Fecha.Equals(partido.Fecha)) {
					mSeparatorsSet.Add (m);
					Source.Insert (m, partido);
		         	}		              
			}            					
		}
		 
		/// <summary>
		/// mSeparatorsSet is rebuilt each time Source is set to a non-empty list.
		/// </summary>
		public override int GetItemViewType (int position)
		{
			if (!mSeparatorsSet.Contains (position)) {
				return TYPE_ITEM;
			}
			return TYPE_SEPARATOR;
		}

		/// <summary>
		/// Two view types make the list view hand back only a recycled row of the same type. That
		/// way the ViewHolder taken from Tag has the fields that type filled.
		/// </summary>
		public override int ViewTypeCount {
			get {
				return TYPE_MAX_COUNT;
			}
		}
		 
		public override long GetItemId(int position)
		{
			return position;
		}
		 
		public override Match this[int position] {  
			get { return _source[position]; }
		}
		 
		public override int Count {
			get { return _source.Count; }
		}

		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			int type = GetItemViewType(position);            
			ViewHolder holder;
			if (convertView == null) {
				holder = new ViewHolder ();
				switch (type) {
					case TYPE_ITEM:
						convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate(Resource.Layout.CalendarioItem, null);		             
		                   
						holder.Local = convertView.FindViewById<TextView> (Resource.Id.local);
						holder.Visitante = convertView.FindViewById<TextView> (Resource.Id.visitante);	
						holder.EscLocal = convertView.FindViewById<ImageView> (Resource.Id.esc_local);
						holder.EscVisitante = convertView.FindViewById<ImageView> (Resource.Id.esc_visitante);
						holder.Hour = convertView.FindViewById<TextView> (Resource.Id.hour);
						holder.Campo = convertView.FindViewById<TextView> (Resource.Id.campo);
						holder.Estado = convertView.FindViewById<TextView> (Resource.Id.estado);
						holder.Minuto = convertView.FindViewById<TextView> (Resource.Id.timeState);
						holder.Jornada = convertView.FindViewById<TextView> (Resource.Id.jornada);	
						holder.MiddleLl = convertView.FindViewById<LinearLayout> (Resource.Id.middleLayout);	
						holder.NumComents = convertView.FindViewById<TextView> (Resource.Id.num_comments);	
						holder.ComentsTriangle = convertView.FindViewById<TextView> (Resource.Id.triangle);	

						break;
					case TYPE_SEPARATOR:
						convertView = EltaToApp.GetCurrentActivity().LayoutInflater.Inflate(Resource.Layout.CalendarioItemHeader, null);
						holder.HeaderText = convertView.FindViewById<TextView> (Resource.Id.headerText);								

						break;
				}    
				convertView.Tag = holder;
			} else {
				holder = (ViewHolder)convertView.Tag;
			};
			switch (type) {
				case TYPE_ITEM:
					holder.Local.Text = _source [position].Local;
					holder.Visitante.Text = _source [position].Visitante;

					// Image names longer than 7 characters are loaded from the image server. A
					// shorter name sets a transparent image, so a recycled row drops its previous
					// picture.
					if(_source [position].EscLocal.Length > 7)
						holder.EscLocal.SetUrlDrawable ("http://www.images.example/fotos/" + _source [position].EscLocal);
					else 
						holder.EscLocal.SetImageResource (Android.Resource.Color.Transparent);
					if(_source [position].EscVisitante.Length > 7)
						holder.EscVisitante.SetUrlDrawable ("http://www.images.example/fotos/" + _source [position].EscVisitante);
					else 
						holder.EscVisitante.SetImageResource (Android.Resource.Color.Transparent);

					holder.Hour.Text = _source [position].Hora;
					// Without both scores the Hour view shows Hora. Otherwise it shows the score:
					// Rlocal "2" and Rvisitante "1" give "2 - 1" with Local bold.
					if (_source [position].Rlocal.Equals ("") || _source [position].Rvisitante.Equals ("")) {
						holder.Hour.Text = _source [position].Hora;
						holder.Local.Typeface = Typeface.Default; // a recycled row may still show a winner
						holder.Visitante.Typeface = Typeface.Default;
					} else {
						holder.Hour.Text = _source [position].Rlocal + " - " + _source [position].Rvisitante;
						// The winner goes bold. Both Typefaces are set on every branch because
						// views are recycled; on a draw, or with no score, both are plain.
						if (int.Parse (_source [position].Rlocal) > int.Parse (_source [position].Rvisitante))
							holder.Local.Typeface = Typeface.DefaultBold;
						else
							holder.Local.Typeface = Typeface.Default;

						if (int.Parse (_source [position].Rlocal) < int.Parse (_source [position].Rvisitante))
							holder.Visitante.Typeface = Typeface.DefaultBold;
						else
							holder.Visitante.Typeface = Typeface.Default;
					}

					holder.Campo.Text = _source [position].Campo;
					holder.Estado.Text = _source[position].Estado;
					holder.Minuto.Text = _source [position].Minuto;
					// A finished match shows Hora in the Minuto view in the date_time colour and
					// turns Estado black. Other states show Minuto.
					if (_source[position].Estado.Equals("Finalizado")) {
						holder.Estado.SetTextColor (EltaToApp.GetCurrentActivity ().Resources.GetColor (Resource.Color.black));
						holder.Minuto.Text = _source [position].Hora;
						holder.Minuto.SetTextColor (EltaToApp.GetCurrentActivity ().Resources.GetColor (Resource.Color.date_time));
					} else {
						holder.Minuto.Text = _source [position].Minuto;
					}

					holder.Jornada.Text = "Jornada " + _source[position].Jornada;

					holder.NumComents.Text = _source [position].NumComents.ToString();
					// A comment count above zero uses the active badge and triangle colour, and
					// zero uses the plain ones. Both branches set them because rows are recycled.
					if (_source [position].NumComents > 0) {
						holder.NumComents.SetBackgroundDrawable (EltaToApp.GetCurrentActivity ().Resources.GetDrawable (Resource.Drawable.comments_active));
						holder.ComentsTriangle.SetTextColor (EltaToApp.GetCurrentActivity ().Resources.GetColor (Resource.Color.vnc_al_texto));
					} else {
						holder.NumComents.SetBackgroundDrawable (EltaToApp.GetCurrentActivity ().Resources.GetDrawable (Resource.Drawable.comments));
						holder.ComentsTriangle.SetTextColor (EltaToApp.GetCurrentActivity ().Resources.GetColor (Resource.Color.vnc_gris));
					}


					// Parity counts all rows, headers included. So the first match after header 0
					// sits at position 1 and gets list_bg2 with vnc_azul_claro behind the middle
					// layout.
					if (position % 2 == 1) {
						convertView.SetBackgroundDrawable (EltaToApp.GetCurrentActivity ().Resources.GetDrawable (Resource.Drawable.list_bg2));
						holder.MiddleLl.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.vnc_azul_claro));
					} else {
						convertView.SetBackgroundDrawable (EltaToApp.GetCurrentActivity ().Resources.GetDrawable (Resource.Drawable.list_bg1));
						holder.MiddleLl.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.white));
					}

					break;
				case TYPE_SEPARATOR:
					// Text containing "/" gets the icono_gris background; any other text gets
					// calendario_bg.
					holder.HeaderText.Text = _source[position].Fecha.GetDateString ();
					if (holder.HeaderText.Text.Contains ("/")) {
						holder.HeaderText.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.icono_gris));
					} else {
						holder.HeaderText.SetBackgroundColor(EltaToApp.GetCurrentActivity().Resources.GetColor(Resource.Color.calendario_bg));
					}

					break;
			}

			return convertView;
		}
		 
		private class ViewHolder : Java.Lang.Object
		{
			public TextView Local, Visitante, Hour, Campo, Estado, Minuto, Jornada, HeaderText, NumComents, ComentsTriangle;
			public ImageView EscLocal, EscVisitante;
			public LinearLayout MiddleLl;
		}
	}
}
