/*
 * Shows the score-guess and 1/X/2 vote sections of a match screen and sends the user's choices.
 * OnCreateView wraps the inflated layout in MatchPorraFragmentViewProperties, reads the shared
 * MatchInfo and current Match, and attaches click and MatchManager handlers. It then calls
 * FillMatchPorra to choose which sections show. When MatchManager raises
 * MatchInfoDidSendPronostico or MatchInfoDidSendPorra, the handlers copy MatchPronosticosAnswer
 * into matchInfo, request the match messages again and repaint. OnDestroyView detaches everything
 * that OnCreateView attached.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.OS;

using EltaTo.Core;

namespace EltaTo.Droid
{
	public class MatchPorraFragment : Android.Support.V4.App.Fragment
	{
		Match match;

		MatchInfo matchInfo;

		MatchActivity activity;

		/// <summary>
		/// Built in OnCreateView; every member that touches views relies on it.
		/// </summary>
		MatchPorraFragmentViewProperties ViewProperties { get; set; }

		public MatchPorraFragment (MatchActivity activity)
		{
			this.activity = activity;

		}

		/// <summary>
		/// The empty constructor the system re-creates the fragment with.
		/// </summary>
		public MatchPorraFragment ()
		{
		}

		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = inflater.Inflate (Resource.Layout.MatchPorraFragment, null);

			// Set the View Properties
			ViewProperties = new MatchPorraFragmentViewProperties (view);

			// Read on each new view; the send handlers later overwrite its fields in place.
			matchInfo = DataManager.Instance.MatchInfo;

			// The vote handlers are attached before FillMatchPorra runs, because FillMatchPorra
			// detaches them when votes exist or the match date has come; attaching them afterwards
			// would re-enable voting.
			ViewProperties.RLVictoria.Click += HandleVictoriaClick;
			ViewProperties.RLEmpate.Click += HandleEmpateClick;
			ViewProperties.RLDerrota.Click += HandleDerrotaClick;

			ViewProperties.LLSendPorra.Click += HandleSendClick;
			ViewProperties.LLLoginPorra.Click += HandleLoginClick;

			// These subscriptions tie the MatchManager singleton to this fragment until
			// OnDestroyView removes them; without that, a later send would still call
			// FillMatchPorra on the old view.
			MatchManager.Instance.MatchInfoDidSendPronostico += HandleMatchPorraDidSendPronostico;

			MatchManager.Instance.MatchInfoDidSendPorra += HandleMatchPorraDidSendPorra;

			match = MatchManager.Instance.CurrentMatch;

			FillMatchPorra ();

			return view;
		}

		public override void OnDestroyView ()
		{
			base.OnDestroyView ();

			// Mirrors every subscription made in OnCreateView, so a recreated view does not
			// receive each event twice.
			MatchManager.Instance.MatchInfoDidSendPronostico -= HandleMatchPorraDidSendPronostico;
			MatchManager.Instance.MatchInfoDidSendPorra -= HandleMatchPorraDidSendPorra;

			ViewProperties.RLVictoria.Click -= HandleVictoriaClick;
			ViewProperties.RLEmpate.Click -= HandleEmpateClick;
			ViewProperties.RLDerrota.Click -= HandleDerrotaClick;

			ViewProperties.LLSendPorra.Click -= HandleSendClick;
			ViewProperties.LLLoginPorra.Click -= HandleLoginClick;
		}

		/// <summary>
		/// Makes two separate choices: the guess section from PorraLocal and the match date, then
		/// the vote area from the percentages and the date. Each branch of the first choice sets
		/// all five guess layouts, so a repaint after a send leaves nothing from the previous state
		/// visible.
		/// </summary>
		void FillMatchPorra()
		{
			ViewProperties.TvNameLocal.Text = match.Local;
			ViewProperties.TvNameVisitante.Text = match.Visitante;

			// Estado de la porra
			if (matchInfo.PorraLocal >= 0) 
			{
				// En este caso ya ha terminado el plazo de porra y pintaremos los resultados de la misma
				ViewProperties.LLTardePorra.Visibility = ViewStates.Gone;
				// This branch is taken for any non-negative PorraLocal, zero included, whatever
				// the date; a negative value falls through to the date check.
				ViewProperties.LLPonPorra.Visibility = ViewStates.Gone;
				ViewProperties.LLSendPorra.Visibility = ViewStates.Gone;
				ViewProperties.LLLoginPorra.Visibility = ViewStates.Gone;

				ViewProperties.LLPuestaPorra.Visibility = ViewStates.Visible;

				ViewProperties.IvEscudoLocal.SetUrlDrawable("http://www.teamcrests.example/fotos/"+match.EscLocal);
				ViewProperties.IvEscudoVisitante.SetUrlDrawable("http://www.teamcrests.example/fotos/"+match.EscVisitante);

				ViewProperties.TvResPuestoLocal.Text = matchInfo.PorraLocal.ToString();
				ViewProperties.TvResPuestoVisitante.Text = matchInfo.PorraVisitante.ToString();
			}
			else if (match.Fecha < DateTime.Today.AddDays(1)) 
			{
				// Fuera de plazo para jugar la porra
				ViewProperties.LLPonPorra.Visibility = ViewStates.Gone;
				// Taken when Fecha is before midnight at the start of tomorrow. A match later
				// today is therefore closed, while one tomorrow stays open.
				ViewProperties.LLSendPorra.Visibility = ViewStates.Gone;
				ViewProperties.LLLoginPorra.Visibility = ViewStates.Gone;
				ViewProperties.LLPuestaPorra.Visibility = ViewStates.Gone;

				ViewProperties.LLTardePorra.Visibility = ViewStates.Visible;

				ViewProperties.IvEscudoLocal2.SetUrlDrawable("http://www.teamcrests.example/fotos/"+match.EscLocal);
				ViewProperties.IvEscudoVisitante2.SetUrlDrawable("http://www.teamcrests.example/fotos/"+match.EscVisitante);

			}
			else 
			{
				// En este caso mostraremos la seccion "pon tu porra"
				ViewProperties.LLTardePorra.Visibility = ViewStates.Gone;
				ViewProperties.LLPonPorra.Visibility = ViewStates.Visible;
				ViewProperties.LLPuestaPorra.Visibility = ViewStates.Gone;

				// Each branch fills the crest pair of the section it shows: unsuffixed when a
				// guess is recorded, 1 when open, 2 when closed.
				ViewProperties.IvEscudoLocal1.SetUrlDrawable("http://www.teamcrests.example/fotos/"+match.EscLocal);
				ViewProperties.IvEscudoVisitante1.SetUrlDrawable("http://www.teamcrests.example/fotos/"+match.EscVisitante);

				// Both pickers allow 0 to 99; with wrapping off, scrolling stops at either end
				// instead of cycling.
				ViewProperties.NPLocal.MaxValue = 99;
				ViewProperties.NPLocal.MinValue = 0;

				ViewProperties.NPVisitante.MaxValue = 99;
				ViewProperties.NPVisitante.MinValue = 0;

				ViewProperties.NPLocal.WrapSelectorWheel = false;
				ViewProperties.NPVisitante.WrapSelectorWheel = false;

				// A stored Username or FacebookProfileName counts as signed in and shows the send
				// button; with both null, the login button shows instead.
				if (LoginManager.Instance.Config.Username != null || LoginManager.Instance.Config.FacebookProfileName != null) {
					ViewProperties.LLSendPorra.Visibility = ViewStates.Visible;
					ViewProperties.LLLoginPorra.Visibility = ViewStates.Gone;
				} else {
					ViewProperties.LLSendPorra.Visibility = ViewStates.Gone;
					ViewProperties.LLLoginPorra.Visibility = ViewStates.Visible;
				}
			}

			// Estado del pronostico
			if (matchInfo.Pronostico1 > 0 || matchInfo.PronosticoX > 0 || matchInfo.Pronostico2 > 0) 
			{
				// En este caso mostraremos los resultados del pronóstico
				ViewProperties.LLPronostico.Visibility = ViewStates.Visible;

				// Reached when any percentage is above zero; each value gets a percent sign, so 45
				// shows as "45 %".
				ViewProperties.TvPronVictoria.Text = matchInfo.Pronostico1 + " %";
				ViewProperties.TvPronEmpate.Text = matchInfo.PronosticoX + " %";
				ViewProperties.TvPronDerrota.Text = matchInfo.Pronostico2 + " %";

				// Detaching the handlers stops a second vote from this view, and they stay off
				// until a new view is created.
				ViewProperties.RLVictoria.Click -= HandleVictoriaClick;
				ViewProperties.RLEmpate.Click -= HandleEmpateClick;
				ViewProperties.RLDerrota.Click -= HandleDerrotaClick;

			}
			else if (match.Fecha < DateTime.Today.AddDays(1)) 
			{
				// Reached with no votes recorded and the match date come.
				ViewProperties.RLVictoria.SetBackgroundColor(Resources.GetColor(Resource.Color.eltato_white));
				ViewProperties.RLEmpate.SetBackgroundColor(Resources.GetColor(Resource.Color.eltato_white));
				ViewProperties.RLDerrota.SetBackgroundColor(Resources.GetColor(Resource.Color.eltato_white));
				ViewProperties.RLVictoria.Click -= HandleVictoriaClick; // closed on match day, as on the MatchInfo tab
				ViewProperties.RLEmpate.Click -= HandleEmpateClick;
				ViewProperties.RLDerrota.Click -= HandleDerrotaClick;
			}
			else 
			{
				ViewProperties.RLVictoria.SetBackgroundColor(Resources.GetColor(Resource.Color.eltato_lightblue));
				ViewProperties.RLEmpate.SetBackgroundColor(Resources.GetColor(Resource.Color.eltato_lightblue));
				ViewProperties.RLDerrota.SetBackgroundColor(Resources.GetColor(Resource.Color.eltato_lightblue));
			}
		}

		/// <summary>
		/// Sends the picker values as they stand; the screen changes only when
		/// MatchInfoDidSendPorra fires.
		/// </summary>
		void HandleSendClick (object sender, EventArgs e)
		{
			MatchManager.Instance.SendPorra(match.ComunidadPr, match.MatchId, ViewProperties.NPLocal.Value, ViewProperties.NPVisitante.Value);
		}

		/// <summary>
		/// Copies both the percentages and the two guessed scores, so once PorraLocal is
		/// non-negative the repaint takes the recorded-guess branch.
		/// </summary>
		void HandleMatchPorraDidSendPorra (object sender, EventArgs e)
		{	
			matchInfo.Pronostico1 = MatchManager.Instance.MatchPronosticosAnswer.Pronostico1;
			matchInfo.PronosticoX = MatchManager.Instance.MatchPronosticosAnswer.PronosticoX;
			matchInfo.Pronostico2 = MatchManager.Instance.MatchPronosticosAnswer.Pronostico2;

			matchInfo.PorraLocal = MatchManager.Instance.MatchPronosticosAnswer.PorraLocal;
			matchInfo.PorraVisitante = MatchManager.Instance.MatchPronosticosAnswer.PorraVisitante;

			//Para re-calcular los puntos
			MatchManager.Instance.GetMatchMessages(match.ComunidadPr,match.MatchId);

			FillMatchPorra();
		}


		/// <summary>
		/// Copies only the percentages, leaving the guess state unchanged; any percentage above
		/// zero then makes the repaint show results and detach the vote handlers.
		/// </summary>
		void HandleMatchPorraDidSendPronostico (object sender, EventArgs e)
		{
			matchInfo.Pronostico1 = MatchManager.Instance.MatchPronosticosAnswer.Pronostico1;
			matchInfo.PronosticoX = MatchManager.Instance.MatchPronosticosAnswer.PronosticoX;
			matchInfo.Pronostico2 = MatchManager.Instance.MatchPronosticosAnswer.Pronostico2;

			//Para re-calcular los puntos
			MatchManager.Instance.GetMatchMessages(match.ComunidadPr,match.MatchId);

			FillMatchPorra();
		}


		/// <summary>
		/// The three vote handlers differ only in the code they send: "1" for RLVictoria, "X" for
		/// RLEmpate and "2" for RLDerrota.
		/// </summary>
		void HandleVictoriaClick (object sender, EventArgs e)
		{		
			MatchManager.Instance.SendPronostico(match.ComunidadPr, match.MatchId, "1");
		}

		void HandleEmpateClick (object sender, EventArgs e)
		{		
			MatchManager.Instance.SendPronostico(match.ComunidadPr, match.MatchId, "X");
		}

		void HandleDerrotaClick (object sender, EventArgs e)
		{		
			MatchManager.Instance.SendPronostico(match.ComunidadPr, match.MatchId, "2");
		}

		void HandleLoginClick (object sender, EventArgs e)
		{		
			// Started from EltaToApp.GetCurrentActivity() with ClearTop and NewTask, so an
			// existing LoginActivity in the task is reused and the activities above it are
			// finished.
			Intent intent = new Intent (EltaToApp.GetCurrentActivity (), typeof(LoginActivity));
			intent.AddFlags (ActivityFlags.ClearTop | ActivityFlags.NewTask);
			StartActivity (intent);
		}

		/// <summary>
		/// Looks up a view by id on every property access with no caching, so each read searches
		/// the inflated tree; it only works for the view passed to the constructor.
		/// </summary>
		private class MatchPorraFragmentViewProperties
		{
			private readonly View _view;

			public MatchPorraFragmentViewProperties (View view)
			{
				_view = view;
			}

			// Porra Mientras no es tarde para jugar la porra
			public LinearLayout LLTardePorra { 
				get { return _view.FindViewById<LinearLayout> (Resource.Id.LLTardePorra); } 
			}

			public LinearLayout LLPonPorra { 
				get { return _view.FindViewById<LinearLayout> (Resource.Id.LLPonPorra); } 
			}
			public LinearLayout LLPuestaPorra { 
				get { return _view.FindViewById<LinearLayout> (Resource.Id.LLPuestaPorra); } 
			}

			public LinearLayout LLSendPorra { 
				get { return _view.FindViewById<LinearLayout> (Resource.Id.LLSendPorra); } 
			}

			public LinearLayout LLLoginPorra { 
				get { return _view.FindViewById<LinearLayout> (Resource.Id.LLLoginPorra); } 
			}
			public TextView TvNameLocal { 
				get { return _view.FindViewById<TextView> (Resource.Id.TvNameLocal); } 
			}
			public TextView TvNameVisitante { 
				get { return _view.FindViewById<TextView> (Resource.Id.TvNameVisitante); } 
			}
			public ImageView IvEscudoLocal { 
				get { return _view.FindViewById<ImageView> (Resource.Id.IvEscudoLocal); } 
			}
			public ImageView IvEscudoVisitante { 
				get { return _view.FindViewById<ImageView> (Resource.Id.IvEscudoVisitante); } 
			}
			public ImageView IvEscudoLocal1{ 
				get { return _view.FindViewById<ImageView> (Resource.Id.IvEscudoLocal1); } 
			}
			public ImageView IvEscudoVisitante1 { 
				get { return _view.FindViewById<ImageView> (Resource.Id.IvEscudoVisitante1); } 
			}
			public ImageView IvEscudoLocal2{ 
				get { return _view.FindViewById<ImageView> (Resource.Id.IvEscudoLocal2); } 
			}
			public ImageView IvEscudoVisitante2 { 
				get { return _view.FindViewById<ImageView> (Resource.Id.IvEscudoVisitante2); } 
			}
			public NumberPicker NPLocal { 
				get { return _view.FindViewById<NumberPicker> (Resource.Id.NPLocal); } 
			}
			public NumberPicker NPVisitante { 
				get { return _view.FindViewById<NumberPicker> (Resource.Id.NPVisitante); } 
			}
			public TextView TvResPuestoLocal { 
				get { return _view.FindViewById<TextView> (Resource.Id.TvResPuestoLocal); } 
			}
			public TextView TvResPuestoVisitante { 
				get { return _view.FindViewById<TextView> (Resource.Id.TvResPuestoVisitante); } 
			}

			public LinearLayout LLPronostico {
				get { return _view.FindViewById<LinearLayout> (Resource.Id.LLPronostico); } 
			}

			public RelativeLayout RLVictoria { 
				get { return _view.FindViewById<RelativeLayout> (Resource.Id.RLVictoria); } 
			}
			public RelativeLayout RLEmpate { 
				get { return _view.FindViewById<RelativeLayout> (Resource.Id.RLEmpate); } 
			}
			public RelativeLayout RLDerrota { 
				get { return _view.FindViewById<RelativeLayout> (Resource.Id.RLDerrota); } 
			}
			public TextView TvPronVictoria { 
				get { return _view.FindViewById<TextView> (Resource.Id.TvPronVictoria); } 
			}
			public TextView TvPronEmpate { 
				get { return _view.FindViewById<TextView> (Resource.Id.TvPronEmpate); } 
			}
			public TextView TvPronDerrota { 
				get { return _view.FindViewById<TextView> (Resource.Id.TvPronDerrota); } 
			}
		}
	}
}
