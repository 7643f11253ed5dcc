/*
 * Builds the community picker entirely in code. A full-screen RelativeLayout holds a ScrollView,
 * which holds a TableLayout with one inflated row per entry of
 * ComunidadesManager.ComunidadesArray. Each row shows that entry's flag, looked up as a drawable
 * by name, and its name. Each row's Id is set to its array index, so the shared click handler can
 * map a tapped row back to its entry and hand it to ComunidadesManager.Instance.SetComunidad.
 */
using System;
using EltaTo;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.App;
using Android.Graphics;
using EltaTo.Core;

namespace EltaTo
{
	public class ChooseComunityFragment : Android.App.Fragment 
	{
		public RelativeLayout ComunidadesLayout {
			get;
			set;
		}

		public override View OnCreateView (LayoutInflater layoutInflater, ViewGroup container, Bundle savedInstanceState)
		{
			LayoutInflater inflater = Application.Context.GetSystemService ("layout_inflater") as LayoutInflater;
			ComunidadesLayout = new RelativeLayout (Application.Context);
			// -1 is MATCH_PARENT for both width and height; the ScrollView and table use the same
			// value below.
			ComunidadesLayout.LayoutParameters = new ViewGroup.LayoutParams (-1, -1);
			ScrollView scrollv = new ScrollView (Application.Context);
			scrollv.LayoutParameters = new ViewGroup.LayoutParams (-1, -1);
			TableLayout table = new TableLayout (Application.Context);
			table.LayoutParameters = new ViewGroup.LayoutParams (-1, -1);
			for (int i = 0; i < ComunidadesManager.ComunidadesArray.Count; i++) {
				var tableRow = (TableRow)inflater.Inflate (EltaTo.Droid.Resource.Layout.comunity_row, null);
				var frame = (FrameLayout)tableRow.FindViewById (EltaTo.Droid.Resource.Id.ComunidadFlag);
				var imageView = new ImageView (Application.Context);
				// The flag field holds a drawable name, not an id. It is resolved against the
				// current activity's package, and GetIdentifier returns 0 when no drawable has
				// that name.
				var uri = Resources.GetIdentifier (ComunidadesManager.ComunidadesArray [i].ComunidadFlag, "drawable", EltaToApp.GetCurrentActivity ().PackageName);
				imageView.SetImageResource (uri);
				frame.AddView (imageView);
				TextView textView = (TextView)tableRow.FindViewById (EltaTo.Droid.Resource.Id.ComunidadName);
				textView.Text = ComunidadesManager.ComunidadesArray [i].ComunidadName;
				// The row Id doubles as the array index that HandleComunidadClick reads back. This
				// only holds while the array keeps the same order between building the rows and
				// the tap.
				tableRow.Id = i;
				tableRow.Click += HandleComunidadClick;
				// Striping: rows 0, 2, 4… get the blue colour, and odd rows keep the background
				// from the row layout.
				if (i % 2 == 0) {
					tableRow.SetBackgroundColor (this.Resources.GetColor (EltaTo.Droid.Resource.Color.blue));
					tableRow.Invalidate ();
				}
				table.AddView (tableRow);
			}
			scrollv.AddView (table);
			ComunidadesLayout.AddView (scrollv);
			return ComunidadesLayout;
		}

		private void HandleComunidadClick (object sender, EventArgs e)
		{
			var tr = sender as TableRow;
			ComunidadesManager.Instance.SetComunidad (ComunidadesManager.ComunidadesArray [tr.Id]);
		}
	}
}
