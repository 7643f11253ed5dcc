/*
 * A platform ListFragment that lists all categories. Its data comes from
 * CategoryManager.Instance.GetCategoryListFirstTime when the adapter is first created. A tap on a
 * category row is passed to MainActivity.StartCategoryInfoActivity. A ListView built on the
 * application context is held in a static field and exposed through LVInstance.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using EltaTo.Core;

namespace EltaTo.Droid
{
	public class CategoriesFragment : Android.App.ListFragment
	{
		public event EventHandler<EventArgs> CategoryListItemClicked;
		
		List<Category> AllCategories {
			get;
			set;
		}
		
		static ListView lv;
		
		/// <summary>
		/// The static constructor runs once per process, so every instance shares this one
		/// ListView.
		/// </summary>
		static CategoriesFragment(){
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
				ListAdapter.Source = CategoryManager.Instance.GetCategoryListFirstTime ();
			}

			
		}
		
		public override void OnActivityCreated (Bundle savedInstanceState)
		{
			base.OnActivityCreated (savedInstanceState);
			// Hooked up in OnActivityCreated because the list view exists by then. Each call adds
			// one more subscription to the same ListView.
			ListView.ItemClick += HandleItemClick; 
		}

		void HandleItemClick (object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{						
			if (ListAdapter.GetItemViewType (e.Position) != 0) return; // a group header is not a category
			Category clickedItem = ListAdapter [e.Position];
			// The cast requires the current activity to be MainActivity; any other activity throws
			// InvalidCastException.
			var activity = (MainActivity)EltaToApp.GetCurrentActivity ();
			
			activity.StartCategoryInfoActivity (clickedItem);
		}
	}
}
