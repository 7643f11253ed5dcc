/*
 * Shows a team's header: name, crest, category name with a flag, and notification toggles that
 * appear selected when the team is a favourite. TeamInfo can be set before or after the view
 * exists: the setter draws at once when the view is ready, and OnCreateView draws if the data came
 * first. View lookups go through a nested helper whose properties call FindViewById on every read.
 * Tapping the category name opens CategoryActivity for the team's category.
 */
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using EltaTo.Droid;

namespace EltaTo.Droid
{
	public class TeamInfoFragment : Fragment
	{
		private Team team;
		private bool init;
		private TeamInfo teamInfo;
		private TeamActivity activity;
		private Android.App.AlertDialog dialog;
		
		public TeamInfo TeamInfo
		{
			get { return teamInfo; }
			set
			{
				teamInfo = value;
				// ViewProperties stays null until OnCreateView runs, so a value set earlier is
				// only stored here and is drawn later by OnCreateView.
				if (ViewProperties != null && teamInfo != null)
				{
					CreateTeamInfo ();
				}
			}
		}
		
		private TeamInfoFragmentViewProperties ViewProperties
		{
			get;
			set;
		}
		
		/// <summary>
		/// Nothing here is cached: each property read searches the view again with FindViewById.
		/// </summary>
		private class TeamInfoFragmentViewProperties
		{
			private readonly View _view;
			
			public TeamInfoFragmentViewProperties (View view)
			{
				_view = view;
			}
			
			public ImageView IvEscudo
			{
				get
				{
					return _view.FindViewById<ImageView> (Resource.Id.ivEscudo);
				}
			}

			public TextView TvName
			{
				get
				{
					return _view.FindViewById<TextView> (Resource.Id.tvName);
				}
			}
			
			public RelativeLayout NotificacionesRL {
				
				get
				{
					return _view.FindViewById<RelativeLayout> (Resource.Id.notificacionesRL);

				}
			
			}
			
			
			public TextView TvScore {
				
				get{ 
					
					return _view.FindViewById<TextView> (Resource.Id.tvScore);
					
				}
			}
			
			
			
			public TextView TvTime {
				
				get{ 
					
					return _view.FindViewById<TextView> (Resource.Id.tvTime);

				}
			}

			public TextView TvNews {
				
				get{ 
					
					return _view.FindViewById<TextView> (Resource.Id.tvNews);
					
				}
			}

			public ImageView IvScore {
				
				get{ 
					
					return _view.FindViewById<ImageView> (Resource.Id.ivScore);
					
				}
			}



			public ImageView IvTime {
				
				get{ 
					
					return _view.FindViewById<ImageView> (Resource.Id.ivTime);
					
				}
			}
			
			public ImageView IvNews {
				
				get{ 
					
					return _view.FindViewById<ImageView> (Resource.Id.ivNews);
					
				}
			}

			
			public TextView TvCategoryName {
				
				get{ 
					
					return _view.FindViewById<TextView> (Resource.Id.tvCategoryName);

				}
			}

			public FrameLayout FlCategoryFlag {
				
				get{ 
					
					return _view.FindViewById<FrameLayout> (Resource.Id.flCategoryFlag);

				}
			}

			public TextView IvLastfive_1 {
				
				get{ 
					
					return _view.FindViewById<TextView> (Resource.Id.TvLastFive1);
					
				}
			}
			
			public TextView IvLastfive_2 {
				
				get{ 
					
					return _view.FindViewById<TextView> (Resource.Id.TvLastFive2);
					
				}
			}
			
			public TextView IvLastfive_3 {
				
				get{ 
					
					return _view.FindViewById<TextView> (Resource.Id.TvLastFive3);
					
				}
			}
			
			public TextView IvLastfive_4 {
				
				get{ 
					
					return _view.FindViewById<TextView> (Resource.Id.TvLastFive4);
				}
			}
			
			public TextView IvLastfive_5 {
				
				get{ 
					
					return _view.FindViewById<TextView> (Resource.Id.TvLastFive5);
				}
			}
		}
		
		/// <summary>
		/// This constructor keeps the activity given here, and OnCreateView leaves that value in
		/// place.
		/// </summary>
		public TeamInfoFragment(TeamActivity activity)
		{
			this.activity = activity;

		}

		/// <summary>
		/// The empty constructor the system re-creates the fragment with; the hosting activity is
		/// then taken in OnCreateView.
		/// </summary>
		public TeamInfoFragment()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

		}
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
		                                  Bundle savedInstanceState)
		{
			
			View view = inflater.Inflate(Resource.Layout.frag_team_info, null);
			// The ?? keeps an activity passed to the constructor. When the fragment was created
			// through the empty constructor, the host Activity is cast to TeamActivity instead.
			activity = activity ?? (TeamActivity)Activity;

			ViewProperties = new TeamInfoFragmentViewProperties(view);
			// The handlers are attached to the freshly inflated view each time OnCreateView runs.
			ViewProperties.NotificacionesRL.Click +=HandleNotificacionesClick;
			ViewProperties.TvCategoryName.Click+=HandleCategoryClick;

			if (TeamInfo!=null)
			{
				
				CreateTeamInfo ();
				
			}
			return view;
		}

		private void HandleCategoryClick (object sender, EventArgs e)
		{
			if (teamInfo == null) return; // the team info has not arrived: no category to open yet
			Intent intent=new Intent(EltaToApp.GetCurrentActivity(), typeof(CategoryActivity));

			// The category download is started before CategoryActivity is launched and is not
			// awaited.
			CategoryManager.Instance.GetCategoryInfoAsync(teamInfo.CategoryPr,teamInfo.CategoriaId);
			intent.PutExtra("id", teamInfo.CategoriaId);
			intent.PutExtra("pr", teamInfo.CategoryPr);
			intent.PutExtra("name", teamInfo.CategoryName);
			// The fav extra tells CategoryActivity whether this category and pr pair is already a
			// favourite.
			intent.PutExtra("fav", CategoryManager.Instance.IsFav(teamInfo.CategoriaId, teamInfo.CategoryPr));

			
			StartActivity (intent);
		}
		
		private void HandleNotificacionesClick (object sender, EventArgs e)
		{
			
		}




		private void CreateTeamInfo()
		{
			
			init = true;
			ViewProperties.TvName.Text = teamInfo.Name;

			// The crest is loaded only when EscudoPath is longer than 7 characters; otherwise the
			// image view keeps whatever it already showed.
			if (teamInfo.EscudoPath.Length>7)
				ViewProperties.IvEscudo.SetUrlDrawable("http://www.teamcrests.example/fotos/"+teamInfo.EscudoPath);


			// The toggles are only ever set to selected here; a team that is not a favourite
			// leaves them in their current state.
			if(TeamManager.Instance.IsFav())
			{
				
				ViewProperties.TvScore.Selected=true;
				ViewProperties.TvTime.Selected=true;
				ViewProperties.TvNews.Selected=true;
				ViewProperties.IvScore.Selected=true;
				ViewProperties.IvTime.Selected=true;
				ViewProperties.IvNews.Selected=true;
				
			}




			ViewProperties.TvCategoryName.Text=teamInfo.CategoryName;

			ImageView img = new ImageView(Android.App.Application.Context);
			
			// A CategoryPr of 0 shows the clubZone image. Any other value picks a drawable name
			// from ComunidadesManager.FlagList by CategoryPr and resolves it by name, and
			// GetIdentifier returns 0 when no drawable has that name.
			if(teamInfo.CategoryPr==0)
				img.SetImageResource (Resource.Drawable.clubZone);
			else
			{
				int resID = activity.Resources.GetIdentifier(ComunidadesManager.FlagList[teamInfo.CategoryPr], "drawable",activity.PackageName);
				img.SetImageResource (resID);
			}
			
			
			
			// Old children are removed first so repeated calls do not stack several flag images in
			// the frame.
			ViewProperties.FlCategoryFlag.RemoveAllViews ();
			ViewProperties.FlCategoryFlag.AddView (img);
			



		}
		
	}
}
