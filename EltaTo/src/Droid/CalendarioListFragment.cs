/*
 * Lists the current category's calendar from DataManager.Instance.Calendario. The adapter is built
 * once in OnCreate. Once the view exists, the list jumps to DataManager.Instance.Contador. Tapping
 * a match row makes it the current match, starts loading its details and opens MatchActivity.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;

namespace EltaTo.Droid
{
	public class CalendarioListFragment : Android.Support.V4.App.ListFragment
	{
		/// <summary>
		/// Hides the base property so callers get the typed adapter. The cast throws if any other
		/// adapter type is ever assigned.
		/// </summary>
		public new CalendarioListAdapter ListAdapter {
			get { return (CalendarioListAdapter)base.ListAdapter; }
			private set { base.ListAdapter = value; }
		}
		
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			// Creates and fills the adapter only when this fragment instance has none yet.
			if (ListAdapter == null) {
				ListAdapter = new CalendarioListAdapter (this);
				ListAdapter.Source = DataManager.Instance.Calendario;
			}
		}
		
		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
			base.OnViewCreated (view, savedInstanceState);
			// A Contador of 0 leaves the list at the top. Any exception from SetSelection is
			// swallowed, so a bad position never stops the screen from opening.
			if (DataManager.Instance.Contador != 0) {
				try{
				SetSelection (DataManager.Instance.Contador);
				}
				catch(Exception){}
				
			}
		}
		
		public void MySetSelector (int pos)
		{
			SetSelection (pos);
		}
		
		public override void OnListItemClick (ListView l, View v, int position, long id)
		{
			
			if (ListAdapter.GetItemViewType (position) != 0) return; // a date header is not a match
			Match clickedItem = ListAdapter [position];
			Intent i = new Intent (EltaToApp.GetCurrentActivity (), typeof(MatchActivity));
			// The current match is stored before MatchActivity starts. The info request is fired
			// without awaiting, so it may finish after the activity is already shown.
			MatchManager.Instance.CurrentMatch = clickedItem;
			
			MatchManager.Instance.GetMatchInfoAsync (clickedItem.ComunidadPr, clickedItem.MatchId);
			
			this.StartActivity (i);
		}
		
		
		
	}
}
