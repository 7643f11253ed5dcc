/*
 * A standings list page whose adapter is created once and filled from DataManager's Clasificacion.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using EltaTo.Droid;
using Android.Graphics;
using Android.Support.V4.App;


namespace EltaTo.Droid
{
	public class CategoryTableFragment : Android.Support.V4.App.ListFragment {

		public CategoryTableAdapter ListAdapter
		{
			get { return (CategoryTableAdapter)base.ListAdapter; }
			private set { base.ListAdapter = value; }
		}

		public override void OnCreate (Bundle savedInstanceState) {
			base.OnCreate (savedInstanceState);

			if (ListAdapter == null) {
				ListAdapter = new CategoryTableAdapter(EltaToApp.GetCurrentActivity());
				// If Calendario is null or Clasificacion is empty, Source is not set and the
				// adapter keeps its initial, empty contents.
				if (DataManager.Instance.Calendario != null && DataManager.Instance.Clasificacion.Count > 0) {
					ListAdapter.Source = DataManager.Instance.Clasificacion;
				}
			}
		}

	}
}
