using System;
using System.Collections.Generic;
using System.Linq;
using Android.Runtime;
using Xunit;
using GaTracker = Com.Google.Analytics.Tracking.Android.Tracker;

namespace EltaTo.Tests
{
	public class TrackerBindingTests
	{
		// A new Java-side tracker; each test has its own tracking id, so its hits are told apart from the others'.
		static IntPtr NewJavaTracker (string trackingId)
		{
			IntPtr cls = JNIEnv.FindClass ("com/google/analytics/tracking/android/Tracker");
			return JNIEnv.NewObject (cls, JNIEnv.GetMethodID (cls, "<init>", "(Ljava/lang/String;)V"), new JValue (JNIEnv.NewString (trackingId)));
		}

		static Dictionary<string, string> [] HitsOf (string trackingId)
		{
			lock (JavaSide.GoogleAnalytics.Tracker.SentHits)
				return JavaSide.GoogleAnalytics.Tracker.SentHits.Where (h => h ["&tid"] == trackingId).ToArray ();
		}

		[Fact]
		public void FieldsViewAndEventGoThroughTheBindingToTheHitsSent ()
		{
			var tracker = Java.Lang.Object.GetObject<GaTracker> (NewJavaTracker ("UA-TEST-1"), JniHandleOwnership.TransferLocalRef);
			tracker.SetAppName ("EltaTo");
			tracker.Set ("&cd1", "Galicia");
			tracker.SendView ("Clasificacion");
			tracker.SendEvent ("porra", "apostar", null, new Java.Lang.Long (2));

			Assert.Equal ("Galicia", tracker.Get ("&cd1"));
			var hits = HitsOf ("UA-TEST-1");
			Assert.Equal (new [] { "appview", "event" }, hits.Select (h => h ["&t"]));
			Assert.Equal (("Clasificacion", "EltaTo", "Galicia"), (hits [0] ["&cd"], hits [0] ["&an"], hits [0] ["&cd1"]));
			Assert.Equal (("porra", "apostar", "2", false), (hits [1] ["&ec"], hits [1] ["&ea"], hits [1] ["&ev"], hits [1].ContainsKey ("&el")));
		}

		// GetType () is not Tracker, so every call below takes the non-virtual JNI path; the override's base call must
		// reach the Java-side tracker instead of coming back to the override.
		class PrefixedTracker : GaTracker
		{
			public PrefixedTracker (IntPtr java) : base (java, JniHandleOwnership.TransferLocalRef) { }
			public override void SendView (string screen) => base.SendView ("EltaTo/" + screen);
		}

		[Fact]
		public void ManagedSubclassReachesTheJavaTrackerNonVirtually ()
		{
			var tracker = new PrefixedTracker (NewJavaTracker ("UA-TEST-2"));
			tracker.SampleRate = 50;
			tracker.SendView ("Porra");

			Assert.Equal (("UA-TEST-2", 50.0), (tracker.TrackingId, tracker.SampleRate));
			var hit = Assert.Single (HitsOf ("UA-TEST-2"));
			Assert.Equal (("appview", "EltaTo/Porra", "50"), (hit ["&t"], hit ["&cd"], hit ["&sf"]));
		}
	}
}
