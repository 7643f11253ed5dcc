// Gets a Tracker over a Java-side tracker, sets fields, sends a view and an event, reads a field back, and prints the
// hits that were sent.
using System;
using System.Linq;
using Android.Runtime;
using Com.Google.Analytics.Tracking.Android;

IntPtr cls = JNIEnv.FindClass ("com/google/analytics/tracking/android/Tracker");
IntPtr java = JNIEnv.NewObject (cls, JNIEnv.GetMethodID (cls, "<init>", "(Ljava/lang/String;)V"), new JValue (JNIEnv.NewString ("UA-12345-1")));
var tracker = Java.Lang.Object.GetObject<Tracker> (java, JniHandleOwnership.TransferLocalRef);

tracker.SetAppName ("EltaTo");
tracker.SetAppVersion ("1.0");
tracker.SetAnonymizeIp (true);
tracker.Set ("&cd1", "Galicia");
tracker.SendView ("Clasificacion");
tracker.SendEvent ("porra", "apostar", "Celta-Deportivo", new Java.Lang.Long (2));

Console.WriteLine ($"tracking id {tracker.TrackingId}, anonymize ip {tracker.IsAnonymizeIpEnabled}, &cd1 = {tracker.Get ("&cd1")}");
foreach (var hit in JavaSide.GoogleAnalytics.Tracker.SentHits)
	Console.WriteLine ($"sent {hit ["&t"]}: " + string.Join (" ", hit.Where (f => f.Key != "&t").OrderBy (f => f.Key, StringComparer.Ordinal).Select (f => $"{f.Key}={f.Value}")));
