/*
 * A platform ListFragment for the user's own categories. On first creation it attaches an empty
 * CategoryListAdapter. It then asks CategoryListRequest for the category list of the community
 * stored in preferences. No Source is set here. Like CategoriesFragment, it keeps a static
 * ListView on the application context, exposed through LVInstance.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EltaTo.Core;
using Android.Preferences;
using EltaTo.Droid;
using EltaTo;

namespace EltaTo
{
	public class MyCategoriesFragment : ListFragment
	{
		public event EventHandler<EventArgs> CategoryListItemClicked;
		
		List<Category> MyCategories {
			get;
			set;
		}

		static ListView lv;
		
		static MyCategoriesFragment(){
			lv = new ListView (Android.App.Application.Context);
		}
		
		public static ListView LVInstance {
			get { return lv; }
		}
		
		public new CategoryListAdapter ListAdapter {
			get { return (CategoryListAdapter)base.ListAdapter; }
			private set { base.ListAdapter = value; }
		}
		
		public override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			if (ListAdapter == null) {
				ListAdapter = new CategoryListAdapter (EltaToApp.GetCurrentActivity ());
				
				// The community comes from MySharedPreferences, so it reflects the stored
				// "comunidad" index, or index 2 when none is saved.
				CategoryListRequest.Instance.GetCategoryList (MySharedPreferences.Instance.CurrentComunidad().ComunidadPr);
			}
		}
	}
}
