/*
 * Static data-access helpers for Category rows, all working over the shared DatabaseConnector
 * connection. A category is identified by the pair CategoriaId and ComunidadId rather than by its
 * local Id, and lists come back in Orden order.
 */
using System.Collections.Generic;
using System.Linq;
using SQLite.Net;
using System.Linq.Expressions;

namespace EltaTo.Core
{
    public class CategoryDAO
    {
        public static void Create(Category category)
        {
            DatabaseConnector.Instance.GetConnection().Insert(category);
        }

        public static Category Get(int categoryId, int comunidadID)
        {
            TableQuery<Category> query = DatabaseConnector.Instance.GetConnection().Table<Category>().Where( x => x.CategoriaId == categoryId && x.ComunidadId == comunidadID );
            return query.FirstOrDefault();
        }
        
        public static List<Category> GetAll(int comunidadID)
        {
     
            TableQuery<Category> query = DatabaseConnector.Instance.GetConnection().Table<Category>().Where( x => x.ComunidadId ==comunidadID ).OrderBy( x => x.Orden );
            return query.ToList();
        }
        
        public static List<Category> GetFav()
        {   
            // Favourites from every comunidad, sorted by comunidad number and then by Orden.
            var query = DatabaseConnector.Instance.GetConnection().Table<Category>().Where(x => x.Favourite == true).OrderBy( x => x.ComunidadId ).ThenBy( x => x.Orden);
            return query.ToList();
        }
        
        public static void Delete(Category category)
        {
            DatabaseConnector.Instance.GetConnection().Delete(category);
        }
        
        public static void DeleteAll()
        {
            DatabaseConnector.Instance.GetConnection().DeleteAll<Category>();
        }
        
        public static void RestoreCategories(List<Category> listCategory, int comunidadID)
        {
            // Rows are inserted as given, so the ComunidadId on each row decides which GetAll call
            // returns it.
            DatabaseConnector.Instance.GetConnection().InsertAll(listCategory);
        }
        
        public static void SetFav(int categoryId, int comunidadId, bool fav)
        {
            var query = DatabaseConnector.Instance.GetConnection().Table<Category>().Where(x => x.CategoriaId == categoryId && x.ComunidadId == comunidadId);
            List< Category> list = query.ToList<Category>();
           // Select is lazy, so FirstOrDefault runs the setter only on the first matching row.
           // That row keeps its local Id, which lets InsertOrReplace overwrite it instead of
           // adding a copy.
           var cat = list.Select( c => {c.Favourite=fav;return c;}).FirstOrDefault();
            DatabaseConnector.Instance.GetConnection().InsertOrReplace(cat);
        }
    }
}
