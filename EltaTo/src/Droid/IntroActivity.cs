/*
 * Runs a three-page intro in a ViewFlipper. The first two buttons flip forward. The third records
 * that the intro was shown, then opens MainActivity when signed in or LoginActivity otherwise.
 */
using System.Net.Mail;

using EltaTo.Core;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EltaTo.Droid
{
	[Activity (Label = "EltaTo", Icon = "@drawable/icon", Theme = "@style/Theme.EltaTo.SplashScreen", ScreenOrientation = ScreenOrientation.Portrait)]	

	public class IntroActivity : Activity
	{
		ViewFlipper viewFlipper;
		
		TextView siguiente1, siguiente2, siguiente3;
		
		/// <summary>
		/// Each creation resets the season through LoginManager before the buttons are wired.
		/// </summary>
		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			
			SetContentView (Resource.Layout.IntroActivity);	

			// Objetos
			viewFlipper = FindViewById<ViewFlipper>(Resource.Id.viewFlipper);			
			siguiente1 = FindViewById<TextView>(Resource.Id.siguiente1);
			siguiente2 = FindViewById<TextView>(Resource.Id.siguiente2);
			siguiente3 = FindViewById<TextView>(Resource.Id.siguiente3);

			// Resetear temporada
			LoginManager.Instance.ResetSeason ();

			// Botones
			siguiente1.Click += (object sender, System.EventArgs e) => {viewFlipper.ShowNext();};
			siguiente2.Click += (object sender, System.EventArgs e) => {viewFlipper.ShowNext();};
			// The intro is marked as shown before navigating away.
			siguiente3.Click += (object sender, System.EventArgs e) => {LoginManager.Instance.SetIntroShown (true);StartNextActivity();};
		}

		void StartNextActivity()
		{
			// Lanzar la aplicación
			Intent intent;

			// The sign-in state is read at the moment of the final tap, not when the activity was
			// created.
			if (LoginManager.Instance.IsLoggedIn) 
				intent = new Intent(this, typeof(MainActivity));
			else
				intent = new Intent(this, typeof(LoginActivity));

			intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
			StartActivity(intent);
		}
	}

}
