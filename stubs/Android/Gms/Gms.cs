// Stands in for Google Play services Ads (AdView, AdSize, AdRequest) and Analytics (GoogleAnalytics, Tracker): an empty banner and a tracker that keeps its settings.
using Android.Content;
using Android.Views;

namespace Android.Gms.Ads
{
	public sealed class AdSize : Java.Lang.Object
	{
		AdSize (string name) { Name = name; }
		public string Name { get; }
		public static AdSize SmartBanner { get; } = new AdSize ("SmartBanner");
	}

	public class AdRequest : Java.Lang.Object
	{
		AdRequest () { }

		public class Builder : Java.Lang.Object
		{
			public AdRequest Build () => new AdRequest ();
		}
	}

	/// <summary>An empty banner that keeps its size, unit id and the request it was given.</summary>
	public class AdView : ViewGroup
	{
		public AdView (Context context) : base (context) { }
		public AdSize AdSize { get; set; }
		public string AdUnitId { get; set; }
		public AdRequest Request { get; private set; }
		public void LoadAd (AdRequest request) => Request = request;
	}
}

namespace Android.Gms.Analytics
{
	public class GoogleAnalytics : Java.Lang.Object
	{
		static readonly GoogleAnalytics instance = new GoogleAnalytics ();
		public static GoogleAnalytics GetInstance (Context context) => instance;

		public int LocalDispatchPeriod { get; private set; } = 1800;
		public void SetLocalDispatchPeriod (int dispatchPeriodInSeconds) => LocalDispatchPeriod = dispatchPeriodInSeconds;
		public Tracker NewTracker (string trackingId) => new Tracker (trackingId);
	}

	public class Tracker : Java.Lang.Object
	{
		internal Tracker (string trackingId) { TrackingId = trackingId; }

		public string TrackingId { get; }
		public bool ExceptionReporting { get; private set; }
		public bool AdvertisingIdCollection { get; private set; }
		public bool AutoActivityTracking { get; private set; }

		public void EnableExceptionReporting (bool enable) => ExceptionReporting = enable;
		public void EnableAdvertisingIdCollection (bool enabled) => AdvertisingIdCollection = enabled;
		public void EnableAutoActivityTracking (bool enabled) => AutoActivityTracking = enabled;
	}
}
