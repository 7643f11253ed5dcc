/*
 * Shows a club's address and contact details in a fragment. The data and the view can arrive in
 * either order. Setting ClubInfo fills the fields only once the view exists, and OnCreateView
 * fills them if the data is already there, so whichever arrives last triggers CreateClubInfo.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using EltaTo.Droid;

namespace EltaTo
{
	public class ClubInfoFragment : Fragment
	{
		private Club club;
		private ClubInfo clubInfo;
		bool init;

		public ClubInfo ClubInfo
		{
			get{ return clubInfo;}
			// If the view is not created yet, the value is only stored, and OnCreateView applies
			// it later.
			set
			{
				clubInfo = value;
				if (ViewProperties != null && clubInfo != null)
				{
					CreateClubInfo();
				}
			}
		}

		public ClubInfoFragment()
		{
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
		}

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			View view = inflater.Inflate(Resource.Layout.clubInfo, null);

			// Must be set before CreateClubInfo runs, since that method writes through it.
			ViewProperties = new ClubInfoFragmentViewProperties(view);

			if (ClubInfo != null)
			{
				CreateClubInfo();
			}
			return view;
		}

		/// <summary>
		/// Copies each text field of ClubInfo into its TextView, looking up every view through
		/// ViewProperties.
		/// </summary>
		private void CreateClubInfo()
		{
			init = true;

			ViewProperties.TvDireccion.Text = ClubInfo.Direccion;
			ViewProperties.TvCPostal.Text = ClubInfo.CPostal;
			ViewProperties.TvLocalidad.Text = ClubInfo.Localidad;
			ViewProperties.TvProvincia.Text = ClubInfo.Provincia;
			ViewProperties.TvTelefono.Text = ClubInfo.Telefono;
			ViewProperties.TvWeb.Text = ClubInfo.Web;
			ViewProperties.TvTwitter.Text = ClubInfo.Twitter;
		}

		private ClubInfoFragmentViewProperties ViewProperties
		{ get; set; }

		/// <summary>
		/// Wraps the inflated view. Each property calls FindViewById on every access instead of
		/// caching, so it always targets the view passed in.
		/// </summary>
		private class ClubInfoFragmentViewProperties {
			private readonly View _view;

			public ClubInfoFragmentViewProperties(View view) {
				this._view = view;
			}

			public TextView TvDireccion {
				get { return _view.FindViewById<TextView>(Resource.Id.tvDireccion); }
			}

			public TextView TvCPostal {
				get { return _view.FindViewById<TextView>(Resource.Id.tvPostal); }
			}

			public TextView TvLocalidad {
				get { return _view.FindViewById<TextView>(Resource.Id.tvLocalidad); }
			}

			public TextView TvProvincia {
				get { return _view.FindViewById<TextView>(Resource.Id.tvProvincia); }
			}

			public TextView TvTelefono {
				get { return _view.FindViewById<TextView>(Resource.Id.tvTelefono); }
			}

			public TextView TvWeb {
				get { return _view.FindViewById<TextView>(Resource.Id.tvWeb); }
			}

			public TextView TvTwitter {
				get { return _view.FindViewById<TextView>(Resource.Id.tvTwitter); }
			}
		}
	}
}
