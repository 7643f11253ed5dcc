/*
 * Shows the details tab of one match: team names, score or kick-off time, crests, standings
 * figures, the category flag and a 1/X/2 forecast panel. OnCreateView inflates the layout, wires
 * the click and manager event handlers and reads the current match from MatchManager.
 * CreateMatchInfo then fills the views. It runs from OnCreateView, or later when the MatchInfo
 * setter receives data after the view exists. Tapping a forecast option sends it through
 * MatchManager, whose MatchInfoDidSendPronostico event copies the returned percentages into
 * MatchInfo and redraws. OnDestroyView detaches what OnCreateView attached.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using Android.Webkit;
using EltaTo.Droid;
using Android.Support.V4.Widget;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using EltaTo;

namespace EltaTo.Droid
{
	public class MatchInfoFragment : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Wraps the inflated tab view and looks each widget up by id on every property read.
		/// Nothing is cached, so each access calls FindViewById again, and a property returns null
		/// if the layout lacks that id.
		/// </summary>
		private class MatchInfoFragmentViewProperties
		{
			private readonly View _view;

			public MatchInfoFragmentViewProperties (View view)
			{
				_view = view;
			}

			public RelativeLayout RLMatchInfo
			{
				get { return _view.FindViewById<RelativeLayout> (Resource.Id.RLMatchInfo); }
			}

			public ImageView IvEscudoLocal
			{
				get { return _view.FindViewById<ImageView> (Resource.Id.IvEscudoLocal); }
			}

			public ImageView IvEscudoVisitante
			{
				get { return _view.FindViewById<ImageView> (Resource.Id.IvEscudoVisitante); }
			}

			public TextView TvNameCategory
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvNameCategory); }
			}

			public TextView TvNameLocal
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvNameLocal); }
			}

			public TextView TvNameVisitante
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvNameVisitante); }
			}

			public RelativeLayout NotificacionesRL
			{
				get { return _view.FindViewById<RelativeLayout> (Resource.Id.NotificacionesRL); }
			}

			public TextView TvScore
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvScore); }
			}

			public TextView TvMinute
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvMinute); }
			}

			public TextView TvPosLocal
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvPosLocal); }
			}

			public TextView TvPosVisitante
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvPosVisitante); }
			}

			public TextView TvGFLocal
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvGFLocal); }
			}

			public TextView TvGCLocal
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvGCLocal); }
			}

			public TextView TvGFVisitante
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvGFVisitante); }
			}

			public RelativeLayout RLPronostico
			{
				get { return _view.FindViewById<RelativeLayout> (Resource.Id.RLPronostico); }
			}

			public RelativeLayout RLVictoria
			{
				get { return _view.FindViewById<RelativeLayout> (Resource.Id.RLVictoria); }
			}

			public RelativeLayout RLEmpate
			{
				get { return _view.FindViewById<RelativeLayout> (Resource.Id.RLEmpate); }
			}

			public RelativeLayout RLDerrota
			{
				get { return _view.FindViewById<RelativeLayout> (Resource.Id.RLDerrota); }
			}

			public TextView TvPronVictoria
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvPronVictoria); }
			}

			public TextView TvPronEmpate
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvPronEmpate); }
			}

			public TextView TvPronDerrota
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvPronDerrota); }
			}

			public TextView TvGCVisitante
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvGCVisitante); }
			}

			public FrameLayout FlCategoryFlag
			{
				get { return _view.FindViewById<FrameLayout> (Resource.Id.FLCategoryFlag); }
			}

			public TextView TvCategoryName
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvCategoryName); }
			}

			public TextView TvLastfiveLocal
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvLastfiveLocal); }
			}

			public TextView TvLastfiveVisitante
			{
				get { return _view.FindViewById<TextView> (Resource.Id.TvLastfiveVisitante); }
			}

			public TextView IvLastfive_1
			{
				get { return _view.FindViewById<TextView> (Resource.Id.IvLastfive_1); }
			}

			public TextView IvLastfive_2
			{
				get { return _view.FindViewById<TextView> (Resource.Id.IvLastfive_2); }
			}

			public TextView IvLastfive_3
			{
				get { return _view.FindViewById<TextView> (Resource.Id.IvLastfive_3); }
			}

			public TextView IvLastfive_4
			{
				get { return _view.FindViewById<TextView> (Resource.Id.IvLastfive_4); }
			}

			public TextView IvLastfive_5
			{
				get { return _view.FindViewById<TextView> (Resource.Id.IvLastfive_5); }
			}
		}

		#region Members
		/// <summary>
		/// Current match, read from MatchManager in OnCreateView. CreateMatchInfo and the click
		/// handlers dereference it, so they depend on OnCreateView having run first.
		/// </summary>
		private Match match;
		private MatchInfo matchInfo;
		private bool init;
		/// <summary>
		/// Host activity, either passed to the constructor or taken from Activity in OnCreateView.
		/// CreateMatchInfo uses it to resolve flag drawables by name.
		/// </summary>
		private MatchActivity activity;
		private AlertDialog dialog;

		public MatchInfo MatchInfo {
			get { return matchInfo; }
			// Data set before the view exists is only stored, and OnCreateView draws it later.
			// Data set afterwards is redrawn at once. A null value is stored but never drawn.
			set {
				matchInfo = value;
				if (ViewProperties != null && matchInfo != null) {
					CreateMatchInfo();
				}
			}
		}

		private MatchInfoFragmentViewProperties ViewProperties
		{
			get;
			set;
		}
		#endregion
		public MatchInfoFragment (MatchActivity activity)
		{
			this.activity = activity;
		}

		/// <summary>
		/// The empty constructor the system re-creates the fragment with; the hosting activity is
		/// then taken in OnCreateView.
		/// </summary>
		public MatchInfoFragment ()
		{
		}

		#region View lifecycle

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate (Resource.Layout.FA_MatchInfoTab, null);
			// Keeps a constructor-supplied activity. After the system re-creates the fragment the
			// field is null, so the hosting Activity is cast instead, which throws
			// InvalidCastException if the host is not a MatchActivity.
			activity = activity ?? (MatchActivity)Activity;
			ViewProperties = new MatchInfoFragmentViewProperties (view);
			ViewProperties.RLVictoria.Click += HandleVictoriaClick;
			ViewProperties.RLEmpate.Click += HandleEmpateClick;
			ViewProperties.RLDerrota.Click += HandleDerrotaClick;
			ViewProperties.TvCategoryName.Click += HandleCategoryClick;
			// Subscribed on each view creation and removed in OnDestroyView, so each view lifetime
			// holds one subscription on the shared singleton.
			MatchManager.Instance.MatchInfoDidSendPronostico += HandleMatchInfoDidSendPronostico;
			match = MatchManager.Instance.CurrentMatch;

			// Covers data that arrived through the setter before the view existed.
			if (MatchInfo != null) {
				CreateMatchInfo ();
			}
			return view;
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();
			// HandleNotificacionesClick is never attached; removing a handler that was never added
			// has no effect.
			MatchManager.Instance.MatchInfoDidSendPronostico -= HandleMatchInfoDidSendPronostico;
			// ViewProperties still wraps the old view here, so these lookups reach the same
			// widgets that OnCreateView wired.
			ViewProperties.RLVictoria.Click -= HandleVictoriaClick;
			ViewProperties.RLEmpate.Click -= HandleEmpateClick;
			ViewProperties.RLDerrota.Click -= HandleDerrotaClick;
			ViewProperties.NotificacionesRL.Click -= HandleNotificacionesClick;
			ViewProperties.TvCategoryName.Click -= HandleCategoryClick;
		}

		private void HandleMatchInfoDidSendPronostico (object sender, EventArgs e)
		{
			// Only the three percentage fields are copied from the server answer before the whole
			// tab is redrawn.
			MatchInfo.Pronostico1 = MatchManager.Instance.MatchPronosticosAnswer.Pronostico1;
			MatchInfo.PronosticoX = MatchManager.Instance.MatchPronosticosAnswer.PronosticoX;
			MatchInfo.Pronostico2 = MatchManager.Instance.MatchPronosticosAnswer.Pronostico2;
			CreateMatchInfo ();
		}

		private void HandleCategoryClick (object sender, EventArgs e)
		{
			// Passes category id, community code, display name and favourite flag as extras.
			// GetCategoryInfoAsync is called before StartActivity, and its result is not awaited
			// here.
			Intent intent = new Intent (EltaToApp.GetCurrentActivity (), typeof (CategoryActivity));
			intent.PutExtra ("id", match.CategoriaId);
			intent.PutExtra ("pr", match.ComunidadPr);
			intent.PutExtra ("name", DataManager.Instance.CategoryName);
			intent.PutExtra ("fav", CategoryManager.Instance.IsFav (match.CategoriaId, match.ComunidadPr));
			CategoryManager.Instance.GetCategoryInfoAsync (match.ComunidadPr, match.CategoriaId);
			StartActivity (intent);
		}

		private void HandleNotificacionesClick (object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Redraws the whole tab from match and MatchInfo, so both must be non-null and
		/// ViewProperties must be set. It can run several times per view: from the setter, from
		/// OnCreateView and from the forecast event.
		/// </summary>
		private void CreateMatchInfo ()
		{
			init = true;
			
			ViewProperties.TvNameCategory.Text = DataManager.Instance.CategoryName;
			ViewProperties.TvNameLocal.Text = match.Local;
			ViewProperties.TvNameVisitante.Text = match.Visitante;

			// With a local result present, the score reads for example "2 - 1", with Estado below
			// it. With Rlocal empty, Hora and the date string built from Fecha take those places.
			if (match.Rlocal != "")
			{
				ViewProperties.TvScore.Text = match.Rlocal + " - " + match.Rvisitante;
				ViewProperties.TvMinute.Text = match.Estado;
			}
			else
			{
				ViewProperties.TvScore.Text = match.Hora;
				ViewProperties.TvMinute.Text = DateHelper.GetDateString (match.Fecha);
			}

			// A crest is requested only when its file name is longer than seven characters.
			// Otherwise the image view keeps what it already showed. EscLocal and EscVisitante
			// must not be null, because Length is read directly.
			if (match.EscLocal.Length > 7)
			{
				ViewProperties.IvEscudoLocal.SetUrlDrawable ("http://www.crests.example/fotos/" + match.EscLocal);
			}
			if (match.EscVisitante.Length > 7)
			{
				ViewProperties.IvEscudoVisitante.SetUrlDrawable ("http://www.crests.example/fotos/" + match.EscVisitante);
			}

			ViewProperties.TvCategoryName.Text = DataManager.Instance.CategoryName;
			// A new flag view is built on every redraw; the frame is cleared before it is added, so
			// flags do not pile up.
			ImageView countryFlag = new ImageView(Android.App.Application.Context);
			// Community code 0 gets the fixed europa drawable. Any other code indexes
			// ComunidadesManager.FlagList for a drawable name and resolves it at run time.
			// GetIdentifier returns 0 when no drawable has that name.
			if (match.ComunidadPr == 0)
			{
				countryFlag.SetImageResource (Resource.Drawable.europa);
			}
			else
			{
				int resourceId = this.activity.Resources.GetIdentifier (ComunidadesManager.FlagList[match.ComunidadPr], "drawable", this.activity.PackageName);
				countryFlag.SetImageResource (resourceId);
			}
				
			// There are three outcomes. A recorded forecast shows the percentages and detaches the
			// three option handlers, so taps send nothing more. A match before tomorrow's midnight
			// with no forecast hides the panel. A later match shows the panel with the options
			// still clickable. For example, a match at 20:00 today falls before tomorrow's
			// midnight, so the panel is hidden.
			if (MatchInfo.Pronostico.Length > 0)
			{
				ViewProperties.RLPronostico.Visibility = ViewStates.Visible;
				ViewProperties.TvPronVictoria.Text = MatchInfo.Pronostico1 + " %";
				ViewProperties.TvPronEmpate.Text = MatchInfo.PronosticoX + " %";
				ViewProperties.TvPronDerrota.Text = MatchInfo.Pronostico2 + " %";
				ViewProperties.RLVictoria.Click -= HandleVictoriaClick;
				ViewProperties.RLEmpate.Click -= HandleEmpateClick;
				ViewProperties.RLDerrota.Click -= HandleDerrotaClick;
			}
			else if (match.Fecha < DateTime.Today.AddDays (1))
			{
				ViewProperties.RLPronostico.Visibility = ViewStates.Gone;
			}
			else
			{
				ViewProperties.RLPronostico.Visibility = ViewStates.Visible;
			}

			// Previous standings figures. For example, PrevioPosicionLocal 3 shows "3º", and
			// PrevioGFLocal 12 shows "GF: 12".
			ViewProperties.TvPosLocal.Text = MatchInfo.PrevioPosicionLocal + "º";
			ViewProperties.TvPosVisitante.Text = MatchInfo.PrevioPosicionVisitante + "º";
			ViewProperties.TvGFLocal.Text = "GF: " + MatchInfo.PrevioGFLocal;
			ViewProperties.TvGCLocal.Text = "GC: " + MatchInfo.PrevioGCLocal;
			ViewProperties.TvGFVisitante.Text = "GF: " + MatchInfo.PrevioGFVisitante;
			ViewProperties.TvGCVisitante.Text = "GC: " + MatchInfo.PrevioGCVisitante;

			ViewProperties.TvLastfiveLocal.Text = "ULTIMOS PARTIDOS  " + match.Local;
			ViewProperties.TvLastfiveVisitante.Text = "ULTIMOS PARTIDOS  " + match.Visitante;

			ViewProperties.FlCategoryFlag.RemoveAllViews ();
			ViewProperties.FlCategoryFlag.AddView (countryFlag);
			
		}

		/// <summary>
		/// Sends option "1". The view changes only when MatchInfoDidSendPronostico fires
		/// afterwards. The two handlers below work the same way with "X" and "2".
		/// </summary>
		private void HandleVictoriaClick (object sender, EventArgs e)
		{
			MatchManager.Instance.SendPronostico (match.ComunidadPr, match.MatchId, "1");
		}

		private void HandleEmpateClick (object sender, EventArgs e)
		{
			MatchManager.Instance.SendPronostico (match.ComunidadPr, match.MatchId, "X");
		}

		private void HandleDerrotaClick (object sender, EventArgs e)
		{
			MatchManager.Instance.SendPronostico (match.ComunidadPr, match.MatchId, "2");
		}

		#endregion
	}
}
