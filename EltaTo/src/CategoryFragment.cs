/*
 * Holds an empty category fragment: its only override, OnCreate, just hands the saved state to the
 * base fragment.
 */
using Android.App;
using Android.Support.V4.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using EltaTo.Droid;

namespace EltaTo
{
	public class CategoryFragment : Android.App.Fragment
	{

		
		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			

		}
		

		
	}
}
