// Stands in for the Java side of the Google Analytics v3 binding: the Java classes
// com.google.analytics.tracking.android.Tracker (with Tracker$SimpleModel) and Transaction, and the class path the
// JNIEnv stand-in loads classes from. The tracker does its work from what the binding passes it: it keeps its settings
// and hit fields in its model (Measurement Protocol names: &tid tracking id, &an app name, &cd screen, &cd1 custom
// dimension 1 ...), builds the hit maps for views, events, exceptions, social, timing and transactions, and sends a hit
// by appending it to SentHits; Google's collection service is not rebuilt. Methods keep their Java names, as JNIEnv
// finds them by name and argument count.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace JavaSide
{
	/// <summary>
	/// Only the four class names listed here resolve, and any other name gives null, which JNIEnv
	/// turns into java.lang.NoClassDefFoundError, whereas a real Java class loader finds any class
	/// on the app's class path; the Tracker, its SimpleModel and Transaction are plain managed
	/// classes whose methods JNIEnv invokes by reflection.
	/// </summary>
	public static class ClassPath
	{
		static readonly Dictionary<string, Type> classes = new () {
			["java/lang/Object"] = typeof (object),
			["com/google/analytics/tracking/android/Tracker"] = typeof (GoogleAnalytics.Tracker),
			["com/google/analytics/tracking/android/Tracker$SimpleModel"] = typeof (GoogleAnalytics.SimpleModel),
			["com/google/analytics/tracking/android/Transaction"] = typeof (GoogleAnalytics.Transaction),
		};

		public static Type Find (string name) => classes.GetValueOrDefault (name);
	}
}

namespace JavaSide.GoogleAnalytics
{
	public sealed class SimpleModel
	{
		readonly Dictionary<string, string> permanent = new (), temporary = new ();

		public void set (string key, string value) { lock (this) Put (permanent, key, value); }
		public void setForNextHit (string key, string value) { lock (this) Put (temporary, key, value); }
		public void clearTemporaryValues () { lock (this) temporary.Clear (); }

		public string get (string key)
		{
			lock (this)
				return temporary.GetValueOrDefault (key) ?? permanent.GetValueOrDefault (key);
		}

		public void setAll (IDictionary keysAndValues, bool? isForNextHit)
		{
			foreach (DictionaryEntry e in keysAndValues)
				if (isForNextHit == true) setForNextHit ((string) e.Key, (string) e.Value); else set ((string) e.Key, (string) e.Value);
		}

		public Dictionary<string, string> getKeysAndValues ()
		{
			lock (this)
				return permanent.Concat (temporary).GroupBy (e => e.Key).ToDictionary (g => g.Key, g => g.Last ().Value);
		}

		static void Put (Dictionary<string, string> fields, string key, string value)
		{
			if (value == null) fields.Remove (key); else fields [key] = value;
		}
	}

	public sealed class Transaction (string transactionId, string affiliation, long totalCostInMicros, string currencyCode)
	{
		public readonly string TransactionId = transactionId, Affiliation = affiliation, CurrencyCode = currencyCode;
		public readonly long TotalCostInMicros = totalCostInMicros;
	}

	public sealed class Tracker (string trackingId)
	{
		// The hits sent by every tracker, in order.
		public static readonly List<Dictionary<string, string>> SentHits = new ();

		static readonly Dictionary<string, string> utm = new () {
			["utm_source"] = "&cs", ["utm_medium"] = "&cm", ["utm_campaign"] = "&cn", ["utm_term"] = "&ck", ["utm_content"] = "&cc",
		};
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;

		readonly SimpleModel model = Init (trackingId);
		bool closed, useSecure, throttlingEnabled = true;
		object exceptionParser;
		double tokens = 60;
		DateTime lastSend = DateTime.UtcNow;

		static SimpleModel Init (string trackingId)
		{
			var m = new SimpleModel ();
			m.set ("&tid", trackingId);
			return m;
		}

		public string getTrackingId () => model.get ("&tid");
		public string getAppId () => model.get ("&aid");
		public void setAppId (string appId) => model.set ("&aid", appId);
		public string getAppInstallerId () => model.get ("&aiid");
		public void setAppInstallerId (string id) => model.set ("&aiid", id);
		public void setAppName (string name) => model.set ("&an", name);
		public void setAppVersion (string version) => model.set ("&av", version);
		public void setAppScreen (string screen) => model.set ("&cd", screen);
		public bool isAnonymizeIpEnabled () => model.get ("&aip") == "1";
		public void setAnonymizeIp (bool anonymize) => model.set ("&aip", anonymize ? "1" : null);
		public double getSampleRate () => double.Parse (model.get ("&sf") ?? "100", inv);
		public void setSampleRate (double rate) => model.set ("&sf", rate.ToString (inv));
		public bool isUseSecure () => useSecure;
		/// <summary>
		/// In this stub the flag is only stored and read back by isUseSecure, because send never
		/// makes a network request, whereas the real tracker uses it to choose HTTPS over HTTP when
		/// it dispatches hits.
		/// </summary>
		public void setUseSecure (bool secure) => useSecure = secure;
		public void setThrottlingEnabled (bool enabled) => throttlingEnabled = enabled;
		public object getExceptionParser () => exceptionParser;
		public void setExceptionParser (object parser) => exceptionParser = parser;
		public string get (string key) => model.get (key);
		public void set (string key, string value) => model.set (key, value);

		// Next-hit values.
		public void setStartSession (bool start) => model.setForNextHit ("&sc", start ? "start" : null);
		public void setReferrer (string referrer) => model.setForNextHit ("&dr", referrer);
		public void setCustomDimension (int index, string value) => model.setForNextHit ("&cd" + index, value);
		public void setCustomMetric (int index, long? value) => model.setForNextHit ("&cm" + index, value?.ToString (inv));

		public void setCustomDimensionsAndMetrics (IDictionary dimensions, IDictionary metrics)
		{
			foreach (DictionaryEntry e in dimensions ?? new Hashtable ())
				setCustomDimension ((int) e.Key, (string) e.Value);
			foreach (DictionaryEntry e in metrics ?? new Hashtable ())
				setCustomMetric ((int) e.Key, (long?) e.Value);
		}

		// "utm_source=x&utm_campaign=y": the campaign parameters of the next hit.
		public void setCampaign (string campaign)
		{
			foreach (var kv in (campaign ?? "").Split ('&', '?').Select (p => p.Split ('=', 2)).Where (kv => kv.Length == 2 && utm.ContainsKey (kv [0])))
				model.setForNextHit (utm [kv [0]], Uri.UnescapeDataString (kv [1]));
		}

		public Dictionary<string, string> constructEvent (string category, string action, string label, long? value) =>
			Hit ("event", "&ec", category, "&ea", action, "&el", label, "&ev", value?.ToString (inv));

		public Dictionary<string, string> constructException (string description, bool fatal) =>
			Hit ("exception", "&exd", description, "&exf", fatal ? "1" : "0");

		// As the standard parser describes it: "Class (message) {thread}".
		public Dictionary<string, string> constructRawException (string threadName, object exception, bool fatal) =>
			constructException ($"{exception?.GetType ().Name} ({(exception as Exception)?.Message}) {{{threadName}}}", fatal);

		public Dictionary<string, string> constructSocial (string network, string action, string target) =>
			Hit ("social", "&sn", network, "&sa", action, "&st", target);

		public Dictionary<string, string> constructTiming (string category, long intervalInMilliseconds, string name, string label) =>
			Hit ("timing", "&utc", category, "&utv", name, "&utt", intervalInMilliseconds.ToString (inv), "&utl", label);

		public Dictionary<string, string> constructTransaction (Transaction t) =>
			Hit ("tran", "&ti", t.TransactionId, "&ta", t.Affiliation, "&tr", (t.TotalCostInMicros / 1000000m).ToString (inv), "&cu", t.CurrencyCode);

		static Dictionary<string, string> Hit (string type, params string [] fields)
		{
			var hit = new Dictionary<string, string> { ["&t"] = type };
			for (int i = 0; i < fields.Length; i += 2)
				if (fields [i + 1] != null)
					hit [fields [i]] = fields [i + 1];
			return hit;
		}

		// A hit is the model's fields, then the ones passed; the next-hit values go with it.
		public void send (string hitType, IDictionary fields)
		{
			var hit = model.getKeysAndValues ();
			model.clearTemporaryValues ();
			foreach (DictionaryEntry e in fields ?? new Hashtable ())
				hit [(string) e.Key] = (string) e.Value;
			hit ["&t"] = hitType;
			if (!closed && !Throttled ())
				lock (SentHits)
					SentHits.Add (hit);
		}

		// With throttling on, 60 hits go at once and then one every 2 seconds; the rest are dropped.
		bool Throttled ()
		{
			lock (model) {
				var now = DateTime.UtcNow;
				tokens = Math.Min (60, tokens + (now - lastSend).TotalSeconds / 2);
				lastSend = now;
				if (!throttlingEnabled || tokens < 1)
					return throttlingEnabled;
				tokens--;
				return false;
			}
		}

		public void sendView () => send ("appview", null);
		public void sendView (string screen) { setAppScreen (screen); sendView (); }
		public void sendEvent (string category, string action, string label, long? value) => send ("event", constructEvent (category, action, label, value));
		public void sendException (string description, bool fatal) => send ("exception", constructException (description, fatal));
		public void sendException (string threadName, object exception, bool fatal) => send ("exception", constructRawException (threadName, exception, fatal));
		public void sendSocial (string network, string action, string target) => send ("social", constructSocial (network, action, target));
		public void sendTiming (string category, long interval, string name, string label) => send ("timing", constructTiming (category, interval, name, label));
		public void sendTransaction (Transaction t) => send ("tran", constructTransaction (t));

		// The SDK's older names for the same sends.
		public void trackView () => sendView ();
		public void trackView (string screen) => sendView (screen);
		public void trackEvent (string category, string action, string label, long? value) => sendEvent (category, action, label, value);
		public void trackException (string description, bool fatal) => sendException (description, fatal);
		public void trackException (string threadName, object exception, bool fatal) => sendException (threadName, exception, fatal);
		public void trackSocial (string network, string action, string target) => sendSocial (network, action, target);
		public void trackTiming (string category, long interval, string name, string label) => sendTiming (category, interval, name, label);
		public void trackTransaction (Transaction t) => sendTransaction (t);

		public void close () => closed = true;
	}
}
