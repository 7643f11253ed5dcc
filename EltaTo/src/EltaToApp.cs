/*
 * Sets up process-wide state when the Android application starts: the database manager gets its
 * SQLite platform and a file path inside the app's data folder, then creates its tables, and a
 * static analytics tracker is configured. A static field also holds whichever activity was last
 * passed to SetCurrentActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using EltaTo.Core;
using SQLite.Net.Platform.XamarinAndroid;
using Android.Content.PM;
using SQLite.Net.Interop;
using Android.Gms.Analytics;

namespace EltaTo
{
	[global::Android.App.ApplicationAttribute()]
	public class EltaToApp : Application
	{
		/// <summary> Google analytics handler.</summary>
		public static GoogleAnalytics analytics; 

		/// <summary> Tracker handler.</summary>
		public static Tracker tracker;


		public string DataDirectory
		{
			get{
				return PackageManager.GetPackageInfo (PackageName, 0).ApplicationInfo.DataDir;
			}
		}
		public override void OnCreate ()
		{
			base.OnCreate ();
			// Platform and path are assigned first so both are in place when CreateTables runs.
			DatabaseManager.SQLitePlatform = new SQLitePlatformAndroid();
			DatabaseManager.DatabaseFolder = DataDirectory+"/sqliteftk.db";              
			DatabaseManager.CreateTables();

			//Google analytics handling
			analytics = GoogleAnalytics.GetInstance (this);
			// The value is in seconds, so queued hits are sent every 30 minutes.
			analytics.SetLocalDispatchPeriod (1800);

			tracker = analytics.NewTracker ("UA-XXXXXXXX-X");
			tracker.EnableExceptionReporting (true);
			tracker.EnableAdvertisingIdCollection (true);
			tracker.EnableAutoActivityTracking (true);

		}

		public EltaToApp (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{

		}

		/// <summary>
		/// Stays null until SetCurrentActivity is called.
		/// </summary>
		private static Activity CurrentActivity = null;

		public static Activity GetCurrentActivity()
		{
			return CurrentActivity;
		}

		public static void SetCurrentActivity(Activity mCurrentActivity)
		{
			CurrentActivity = mCurrentActivity;
		}
	}
}
