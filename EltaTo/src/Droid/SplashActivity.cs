/*
 * Launcher screen that starts Google Analytics and then sends the user on. The GoogleAnalytics
 * instance and tracker are kept in static fields. When LoginManager reports the user is not signed
 * in, the device is checked and registered with GCM. It then opens exactly one of IntroActivity,
 * MainActivity or LoginActivity. Because NoHistory is set, the splash is not kept on the back
 * stack.
 */
using System;
using Android.App;
using Android.Content;
using EltaTo.Core;
using Android.Graphics;
using Android.Views;
using Android.Webkit;
using Gcm.Client;
using EltaTo.Droid;
using System.IO;
using Android.Gms.Analytics;
using Android.Content.PM;

namespace EltaTo.Droid
{
		[Activity (Label = "EltaTo", NoHistory=true, Icon = "@drawable/ic_launcher", Theme="@style/Theme.EltaTo.SplashScreen", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]					
		public class SplashActivity : Activity
		{
			
			public static GoogleAnalytics analytics;
			public static Tracker tracker;
			private static string DbName = "EltaTo.db";
			static string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
			/// <summary>
			/// An instance field built from the static personal-folder path, giving "EltaTo.db"
			/// inside that folder.
			/// </summary>
			string dbPath = System.IO.Path.Combine (path, DbName);

			protected override void OnCreate (global::Android.OS.Bundle bundle)
			{
				base.OnCreate (bundle);
				
				analytics = GoogleAnalytics.GetInstance (this);
				// The dispatch period is in seconds: 1800 means queued hits are sent every 30
				// minutes.
				analytics.SetLocalDispatchPeriod (1800);
				
				tracker = analytics.NewTracker ("UA-00000000-0");  
				
				tracker.EnableExceptionReporting(true);
				tracker.EnableAdvertisingIdCollection(true);
				tracker.EnableAutoActivityTracking(true);
				
				if (!LoginManager.Instance.IsSignedIn) {
					// The device and manifest checks run before Register.
					GcmClient.CheckDevice (this);
					GcmClient.CheckManifest (this);
					GcmClient.Register (this, Droid.GcmBroadcastReceiver.SENDER_IDS);
				}			
				
				// The intro takes priority: it is shown while IntroShown is false, even for a user
				// who is already logged in.
				if (!LoginManager.Instance.IntroShown) {
					StartIntroActivity ();
				} else if (LoginManager.Instance.IsLoggedIn) {
					StartMainActivity ();
				} else {
					StartLoginActivity ();
				}
				
			}
			
			void StartMainActivity ()
			{
				var mainIntent = new Intent (this, typeof(MainActivity));
				// ClearTop with NewTask starts the target at the root of a task; each of the three
				// start methods uses the same flags.
				mainIntent.AddFlags (ActivityFlags.ClearTop | ActivityFlags.NewTask);
				this.StartActivity (mainIntent);
			}
			
			void StartLoginActivity ()
			{
				var loginIntent = new Intent (this, typeof(LoginActivity));
				loginIntent.AddFlags (ActivityFlags.ClearTop | ActivityFlags.NewTask);
				this.StartActivity (loginIntent);
			}
			
			void StartIntroActivity ()
			{
				var introIntent = new Intent (this, typeof(IntroActivity));
				introIntent.AddFlags (ActivityFlags.ClearTop | ActivityFlags.NewTask);
				this.StartActivity (introIntent);
 			}
		}
}
