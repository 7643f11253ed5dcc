/*
 * Feeds a standings list in which each Clasificacion becomes a row with position, team, Puntos,
 * Jugados, Ganados, Empatados, Perdidos, GFavor, GContra and a crest. Assigning Source replaces
 * the rows and repeats the first entry at the front, because position 0 is always drawn as a
 * separate header cell. GetView fills recycled row views through a ViewHolder kept in each view's
 * Tag. It colours each row from the entry's Situacion and Selected values.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using Android.Graphics.Drawables;


namespace EltaTo.Droid
{
	public class CategoryTableAdapter : BaseAdapter<Clasificacion>
	{
		
		/// <summary>
		/// Count and the indexer read this list directly, so both include the repeated entry at
		/// index 0 that stands behind the header row.
		/// </summary>
		readonly List<Clasificacion>  _source = new List<Clasificacion> ();
		readonly Activity _activity;

		
		public CategoryTableAdapter (Activity _activity)
		{
			this._activity = _activity;
			
		}
		public List<Clasificacion> Source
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
					// The first entry is inserted again because GetView spends position 0 on the
					// header. For example, 3 standings give Count 4: position 0 is the header and
					// positions 1 to 3 show the 3 rows. An empty value adds nothing, so Count
					// stays 0.
					if (_source.Count > 0)
						_source.Insert (0, _source [0]);
					NotifyDataSetChanged ();
				}
			}
		}
		
		public override long GetItemId (int position)
		{
			// The item id is just the position, so it shifts whenever Source is replaced.
			return position;
		}
		
		public override Clasificacion this [int position]
		{
			get { return _source[position];  }
		}
		
		public override int Count
		{
			get { return _source.Count; }
		}

		public override View GetView (int position, View convertView, ViewGroup parent)
		{

			// Position 0 always gets a freshly inflated header that has no Tag and is not
			// recycled.
			if(position==0){

				return _activity.LayoutInflater.Inflate(Resource.Layout.Cell_ClassificationCategory, null);
			}
			ViewHolder holder;
			// A recycled view without a Tag is the header cell, so it is not reused as a row and a
			// full row is inflated instead.
			if (convertView == null || convertView.Tag == null) {
				holder = new ViewHolder ();
				convertView = _activity.LayoutInflater.Inflate (Resource.Layout.CategoryTableCell, null);
				holder.Pos = convertView.FindViewById<TextView> (Resource.Id.txtPos);
				
				holder.Pos.SetTextColor(_activity.Resources.GetColor(Resource.Color.White));
				holder.Equipo = convertView.FindViewById<TextView> (Resource.Id.txtEquipo);
				holder.Puntos = convertView.FindViewById<TextView> (Resource.Id.txtPuntos);
				holder.Jugados = convertView.FindViewById<TextView> (Resource.Id.txtJugados);
				holder.Ganados = convertView.FindViewById<TextView> (Resource.Id.txtGanados);
				holder.Empatados = convertView.FindViewById<TextView> (Resource.Id.txtEmpatados);
				holder.Perdidos = convertView.FindViewById<TextView> (Resource.Id.txtPerdidos);
				holder.GFavor = convertView.FindViewById<TextView> (Resource.Id.txtGanadosFavor);
				holder.GContra = convertView.FindViewById<TextView> (Resource.Id.txtGanadosContra);
				holder.Esc = convertView.FindViewById<ImageView> (Resource.Id.imgEscudo);
				
				convertView.Tag = holder;

			} else {
				holder = (ViewHolder)convertView.Tag;
			}
			
			// Backgrounds are reset on every call, so a recycled view does not keep colours from
			// the row it showed before.
			convertView.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.White ));
			
			holder.Pos.Text=_source[position].Puesto;
			// The text colour is set back to white because the default branch below turns it
			// PrimaryDark, and a recycled view may still carry that.
			holder.Pos.SetTextColor(_activity.Resources.GetColor(Resource.Color.White ));

			// Situacion must match one of these strings exactly and case-sensitively. Any other
			// value falls to the last branch, which gives a white cell with PrimaryDark text.
			if(_source[position].Situacion.Equals("sube"))
			holder.Pos.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.Sube));
			else if(_source[position].Situacion.Equals("promAsc1"))
			holder.Pos.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.PromAsc1));
			else if(_source[position].Situacion.Equals("promAsc2"))
			holder.Pos.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.PromAsc2));
			else if (_source[position].Situacion.Equals("promDesc"))
			holder.Pos.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.PromDesc));
			else if (_source[position].Situacion.Equals("baja"))
			holder.Pos.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.Baja));
			else {
				holder.Pos.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.White));
				holder.Pos.SetTextColor(_activity.Resources.GetColor(Resource.Color.PrimaryDark));
			}

		
			holder.Pos.Text=_source[position].Puesto;
			holder.Equipo.Text=_source[position].Equipo;
			holder.Puntos.Text=_source[position].Puntos;
			holder.Jugados.Text=_source[position].Jugados;
			holder.Ganados.Text=_source[position].Ganados;
			holder.Empatados.Text=_source[position].Empatados;
			holder.Perdidos.Text=_source[position].Perdidos;
			holder.GFavor.Text=_source[position].GFavor;
			holder.GContra.Text=_source[position].GContra;

			// A crest is loaded from the URL only when Esc is longer than 7 characters. Shorter
			// values set a transparent image, so a recycled view does not keep the previous team's
			// crest.
			if(_source[position].Esc.Length>7) {

				holder.Esc.SetUrlDrawable("http://www.teamcrests.example/fotos/"+_source[position].Esc);

			}else{
				holder.Esc.SetImageResource(Android.Resource.Color.Transparent);
			}


			// Selected highlights only the team name cell. Other rows are set back to white to
			// clear a highlight left by recycling.
			if(_source[position].Selected)
				holder.Equipo.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.PrimaryLight));
			else
				holder.Equipo.SetBackgroundColor(_activity.Resources.GetColor(Resource.Color.White));

			return convertView;

		}

		/// <summary>
		/// The holder derives from Java.Lang.Object so it can be stored in View.Tag.
		/// </summary>
		private class ViewHolder : Java.Lang.Object
		{
			public TextView Pos;
			public TextView Equipo;
			public TextView Puntos;
			public TextView Jugados;
			public TextView Ganados;
			public TextView Empatados;
			public TextView Perdidos;
			public TextView GFavor;
			public TextView GContra;
			public ImageView Esc;
		}


	}
}
