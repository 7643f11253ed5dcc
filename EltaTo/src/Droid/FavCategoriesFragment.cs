/*
 * Shows the user's favourite categories in a list fragment, with a message when the list is empty,
 * and opens the chosen category through MainActivity. The adapter is created once in OnCreate from
 * CategoryManager's favourite list.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using EltaTo.Core;

namespace EltaTo.Droid
{
	public class FavCategoriesFragment : ListFragment
	{
		// Compartimos Instancia.
		static ListView lv = new ListView(Application.Context);
		/// <summary>
		/// Exposes one ListView, created from the application context and shared by every instance
		/// of this fragment.
		/// </summary>
		public static ListView LVInstance
		{
			get{ return lv; }
		}


		private List<Category> AllCategories
		{ get; set; }

		/// <summary>
		/// Hides the base property with a typed one; the cast needs the attached adapter to be a
		/// CategoryListAdapterFav.
		/// </summary>
		public CategoryListAdapterFav ListAdapter
		{
			get { return (CategoryListAdapterFav) base.ListAdapter; }
			private set { base.ListAdapter = value; }
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);

			// Creation is skipped when an adapter is already attached, so the existing list is
			// kept.
			if (ListAdapter == null) {
				ListAdapter = new CategoryListAdapterFav (EltaToApp.GetCurrentActivity());
				ListAdapter.Source = CategoryManager.Instance.CurrentFavCategoryList; 
			}
		}
		
		public override void OnActivityCreated(Bundle savedInstanceState)
		{
			base.OnActivityCreated(savedInstanceState);

			SetEmptyText ("Aún no tienes categorías favoritas. Añade pulsando en la estrella cuando estés en una categoría.");
			// Wired here because the fragment's list view exists only once the activity and view
			// are created.
			ListView.ItemClick += HandleItemClick;
		}

		void HandleItemClick (object sender, AdapterView.ItemClickEventArgs e)
		{
			// The host activity must be a MainActivity, as the cast requires.
			Category category = ListAdapter [e.Position];
			((MainActivity)EltaToApp.GetCurrentActivity()).StartCategoryInfoActivity(category);
		}

		public event EventHandler<EventArgs> CategoryListItemClicked;
	}
}
