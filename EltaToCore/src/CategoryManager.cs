/*
 * Keeps cached category lists for the app. One is the nacional list (community 0), one is for the
 * current community, and one holds the favourites; each loads lazily from CategoryDAO.
 * GetCategoryListFirstTime returns the local lists when they exist and syncs them with the server
 * in the background. When a list is empty locally, it fetches from the server instead and persists
 * the result. The sync diffs server against database, creates and deletes rows, reloads the caches
 * and raises the update events. SetFav and GetCategoryInfoAsync write locally and to the server,
 * then notify listeners through the same events.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;

namespace EltaTo.Core
{
	public class CategoryManager
	{
		private static readonly CategoryManager _instance = new CategoryManager();

		/// <summary>
		/// Each event starts with an empty delegate, so it can be invoked without a null check even
		/// when no one has subscribed.
		/// </summary>
		EventHandler _categoryListDidFinishDownloading = delegate{};
		EventHandler _categoryInfoDidFinishDownloading = delegate {};
		EventHandler _categoryInfoFailDownloading = delegate {};
		EventHandler _categoryListUpdated = delegate {};
		EventHandler _categoryFavListUpdated = delegate {};

		private Category currentCategory;

		private List<Category> nacionalCategoryList;
		private List<Category> currentCategoryList;
		private List<Category> currentFavCategoryList;

		public static CategoryManager Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Builds a new list on each call, nacional entries first, and lazily loads both cached
		/// lists if needed.
		/// </summary>
		public List<Category> AllCurrentCategoryList{ get { return NacionalCategoryList.Concat(CurrentCategoryList).ToList (); }}

		public List<Category> NacionalCategoryList {
			get {
				if (nacionalCategoryList == null) {
					nacionalCategoryList = CategoryDAO.GetAll (0); 
				}
				return nacionalCategoryList;
			}
		}

		public List<Category> CurrentCategoryList {
			get { 
				if (currentCategoryList == null) {
					// The community is read only on first load; the cache keeps that community's
					// list until SetFav, RestoreCategories, CheckCategories or NewCategoryList
					// replaces it.
					currentCategoryList = CategoryDAO.GetAll (ComunidadesManager.Instance.CurrentComunidad.ComunidadPr); 
				}
				return currentCategoryList;
			}
			private set{ currentCategoryList = value; }
		}

		public List<Category> CurrentFavCategoryList {
			get { 
				if (currentFavCategoryList == null) {
					currentFavCategoryList = CategoryDAO.GetFav (); 
				}
				return currentFavCategoryList;
			}
			private set{ currentFavCategoryList = value; }
		}

		public List<Category> NewCategoryList {
			get { 
				// Unlike CurrentCategoryList, this getter always re-reads the database and
				// overwrites the cache as a side effect.
				currentCategoryList = CategoryDAO.GetAll (ComunidadesManager.Instance.CurrentComunidad.ComunidadPr);
				return currentCategoryList;
			}
		}

		public event EventHandler CategoryListDidFinishDownloading {
			add { _categoryListDidFinishDownloading += value; }
			remove { _categoryListDidFinishDownloading -= value; }
		}

		public event EventHandler CategoryInfoDidFinishDownloading {
			add { _categoryInfoDidFinishDownloading += value; }
			remove { _categoryInfoDidFinishDownloading -= value; }
		}

		public event EventHandler CategoryInfoFailDownloading {
			add { _categoryInfoFailDownloading += value; }
			remove { _categoryInfoFailDownloading -= value; }
		}

		public event EventHandler CategoryListUpdated {
			add { _categoryListUpdated += value; }
			remove { _categoryListUpdated -= value; }
		}

		public event EventHandler CategoryFavListUpdated {
			add { _categoryFavListUpdated += value; }
			remove { _categoryFavListUpdated -= value; }
		}

		public bool IsFav(int catId, int comunidadId){
			// Both ids must match, so the same CategoriaId favourited in two communities counts as
			// two separate favourites.
			return CurrentFavCategoryList.Exists (c => c.CategoriaId == catId && c.ComunidadId == comunidadId);
		}

		public void SetFav(int catId, int comunidadId, bool fav){
			
			CategoryDAO.SetFav(catId, comunidadId, fav);

			// The favourites cache is reloaded right after the local write, so IsFav reflects the
			// change before the server call returns.
			currentFavCategoryList = CategoryDAO.GetFav ();
			if (fav) {
				UserRequest.Instance.AddFavCategory (LoginManager.Instance.Config.RegistrationID, catId, comunidadId);
			} else {
				UserRequest.Instance.RemoveFavCategory (LoginManager.Instance.Config.RegistrationID, catId, comunidadId);
			}

			// Community 0 refreshes the nacional cache; any other comunidadId reloads the list of
			// the current community, not of comunidadId itself.
			if (comunidadId == 0) {
				nacionalCategoryList = CategoryDAO.GetAll (0);
			} else {
				currentCategoryList = CategoryDAO.GetAll (ComunidadesManager.Instance.CurrentComunidad.ComunidadPr);
			}

			// Only CategoryListUpdated is raised here; CategoryFavListUpdated is raised only from
			// CheckCategories.
			_categoryListUpdated (this, null);
		}

		public List<Category> GetCategoryListFirstTime(){
			List<Category> nacionalListToReturn = Instance.NacionalCategoryList;
			// An empty local list means a first run: the server list is fetched synchronously and
			// saved in the background. Otherwise the cached list is returned at once, and the
			// server copy is reconciled later by CheckCategoryList.
			if (nacionalListToReturn.Count == 0) {
				nacionalListToReturn = CategoryListRequest.Instance.GetCategoryListNac (0);
				Task.Factory.StartNew (() => RestoreCategories (nacionalListToReturn, 0));
			} else {
				Task.Factory.StartNew (() => {
					var categoryList = CategoryListRequest.Instance.GetCategoryListNac(0);
					CheckCategoryList(categoryList, 0);
				});
			}

			// A null server result yields an empty list, and the community list is not attempted.
			if (nacionalListToReturn == null) {
				return new List<Category> ();
			}

			List<Category> listToReturn = new List<Category> ();
			// NewCategoryList re-reads the current community from the database, so this sees rows
			// the nacional step did not touch.
			listToReturn.AddRange (Instance.NewCategoryList);

			if (listToReturn.Count == 0) {
				listToReturn = CategoryListRequest.Instance.GetCategoryList (ComunidadesManager.Instance.CurrentComunidad.ComunidadPr);
				Task.Factory.StartNew (() => RestoreCategories (listToReturn, ComunidadesManager.Instance.CurrentComunidad.ComunidadPr));
			} else {
				Task.Factory.StartNew (() => {
					var categoryList = CategoryListRequest.Instance.GetCategoryList(ComunidadesManager.Instance.CurrentComunidad.ComunidadPr);
					CheckCategoryList(categoryList, ComunidadesManager.Instance.CurrentComunidad.ComunidadPr);
				});
			}

			// A null server result for the community contributes no entries, so the nacional
			// categories are still returned.
			return nacionalListToReturn.Concat(listToReturn ?? new List<Category> ()).ToList ();
		}

		private void CheckCategoryList(List<Category> categoryList, int ComunidadUid){
			// Null or empty server lists are ignored. Passing an empty list to CheckCategories
			// would delete every local category in its second loop.
			if (categoryList != null && categoryList.Count > 0) {
				if (ComunidadUid == 0) {
					CheckCategories (categoryList, nacionalCategoryList, 0);
				} else {
					CheckCategories (categoryList, currentCategoryList, ComunidadUid);
				}
			}
		}

		public void RestoreCategories(List<Category> categoryList, int ComunidadUid){
			if (categoryList != null && categoryList.Count > 0) {
				if (ComunidadUid == 0) {
					// The cache is swapped before the database write, so readers see the server
					// list even while it is still being stored.
					nacionalCategoryList = categoryList;
				} else {
					currentCategoryList = categoryList;
				}
				CategoryDAO.RestoreCategories (categoryList, ComunidadUid);
			}
		}


		/// <summary>
		/// Runs a two-way diff keyed on CategoriaId, ComunidadId and Name together, so a renamed
		/// category counts as a delete plus a create. Example: server {1 "A", 2 "B"} against db {1
		/// "A", 2 "Bx"} creates 2 "B" and deletes 2 "Bx".
		/// </summary>
		void CheckCategories(List<Category> serverCategoryList, List<Category> dbCategoryList, int comunidad) {

			bool changesOnCategoryList = false;
			foreach (var category in serverCategoryList) {
				Category cat = dbCategoryList
					.Where (x => x.CategoriaId == category.CategoriaId)
					.Where (x => x.ComunidadId == category.ComunidadId)
					.Where (x => x.Name.Equals(category.Name))
					.FirstOrDefault ();
				if (cat == null) {
					changesOnCategoryList = true;
					CategoryDAO.Create(category);
				}
			}
			foreach (var category in dbCategoryList) {
				Category cat = serverCategoryList
					.Where (x => x.CategoriaId == category.CategoriaId)
					.Where (x => x.ComunidadId == category.ComunidadId)
					.Where (x => x.Name.Equals(category.Name))
					.FirstOrDefault ();
				if (cat == null) {
					changesOnCategoryList = true;
					CategoryDAO.Delete (category);
				}
			}

			// Caches are reloaded and both events fire only when at least one row was created or
			// deleted, so an unchanged sync is silent.
			if (changesOnCategoryList) {
				if (comunidad == 0) {
					nacionalCategoryList = CategoryDAO.GetAll (0); 
				} else {
					currentCategoryList = CategoryDAO.GetAll (comunidad);
				}

				currentFavCategoryList = CategoryDAO.GetFav ();
				_categoryFavListUpdated (this, null);
				_categoryListUpdated (this, null);
			}
		}

		public async Task GetCategoryInfoAsync(int ComunidadParam, int CategoriaParam){

			// The shared DataManager fields are emptied before the request, so screens never show
			// a previous category's data. If the request fails, the fields stay empty.
			DataManager.Instance.Clasificacion = new List<Clasificacion> ();
			DataManager.Instance.Calendario = new List<Match> ();
			DataManager.Instance.Contador = 0;
			DataManager.Instance.Equipos = new List<Team> ();
			DataManager.Instance.PtsPorra = new List<UserPoints> ();

			// The blocking request runs on a worker task, so the caller's thread is not held while
			// it waits.
			CategoryInfoRequest.CategoryResult resultToReturn = await Task.Factory.StartNew<CategoryInfoRequest.CategoryResult>(() =>
				CategoryInfoRequest.Instance.GetCategoryInfo (ComunidadParam, CategoriaParam));

			if (resultToReturn.Success) {
				DataManager.Instance.Clasificacion = resultToReturn.clasificacion;
				DataManager.Instance.Calendario = resultToReturn.calendario;
				DataManager.Instance.Contador = resultToReturn.contador;
				DataManager.Instance.Equipos = resultToReturn.equipos;
				DataManager.Instance.PtsPorra = resultToReturn.ptsPorra;
				_categoryInfoDidFinishDownloading (this, null);
			} else {
				_categoryInfoFailDownloading (this, null);
			}
		}
	}
}
