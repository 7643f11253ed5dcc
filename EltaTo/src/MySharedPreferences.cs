/*
 * A singleton over the app's default shared preferences. Both the preferences and an editor are
 * opened once in static fields. CurrentComunidad turns the stored "comunidad" index back into a
 * Comunidad entry.
 */
using Android.Content;
using Android.Gms.Common;
using Android.Preferences;
using EltaTo.Core;

namespace EltaTo
{
	public class MySharedPreferences 
	{
		private static readonly MySharedPreferences _instance = new MySharedPreferences ();

		private static ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences (Android.App.Application.Context);
		private static ISharedPreferencesEditor editor = prefs.Edit ();
				
		public static ISharedPreferences PrefsInstance
		{
			get { return prefs; }
		}

		public static MySharedPreferences Instance {
			get { return _instance; }
		}
	
		public Comunidad CurrentComunidad()
		{
			// With no saved value the default index is 2. The index goes straight into
			// ComunidadesArray, so a value outside its range throws.
			int i = prefs.GetInt ("comunidad", 2);
			return ComunidadesManager.ComunidadesArray [i];
		}
	}
}
