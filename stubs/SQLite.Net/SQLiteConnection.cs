// Stands in for the SQLite.Net API's SQLiteConnection and TableQuery: hands each call on to sqlite-net-pcl.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using SQLite.Net.Interop;

namespace SQLite.Net
{
    public class SQLiteConnection
    {
        readonly global::SQLite.SQLiteConnection _db;
        readonly HashSet<Type> _mapped = new HashSet<Type>();

        /// <summary>
        /// sqlitePlatform is ignored here, unlike SQLite.Net, whose connection works through the
        /// platform object it is given.
        /// </summary>
        public SQLiteConnection(ISQLitePlatform sqlitePlatform, string databasePath)
        {
            _db = new global::SQLite.SQLiteConnection(databasePath);
        }

        public void CreateTable(Type ty) => _db.CreateTable(Map(ty));
        public TableQuery<T> Table<T>() where T : new() { Map(typeof(T)); return new TableQuery<T>(_db.Table<T>()); }
        public int Insert(object obj) => _db.Insert(MapOf(obj));
        public int InsertOrReplace(object obj) => _db.InsertOrReplace(MapOf(obj));
        public int Update(object obj) => _db.Update(MapOf(obj));
        public int Delete(object objectToDelete) => _db.Delete(MapOf(objectToDelete));
        public int DeleteAll<T>() { Map(typeof(T)); return _db.DeleteAll<T>(); }
        public void Commit() => _db.Commit();

        public int InsertAll(IEnumerable objects)
        {
            foreach (var obj in objects) MapOf(obj);
            return _db.InsertAll(objects);
        }

        object MapOf(object obj)
        {
            if (obj != null) Map(obj.GetType());
            return obj;
        }

        // sqlite-net keeps the first mapping it builds for a type, so ours is built before any other call on it.
        Type Map(Type type)
        {
            lock (_mapped)
            {
                if (_mapped.Add(type)) ModelMapping.Register(_db, type);
            }
            return type;
        }
    }

    public class TableQuery<T> : IEnumerable<T>
    {
        readonly global::SQLite.TableQuery<T> _query;

        internal TableQuery(global::SQLite.TableQuery<T> query) { _query = query; }

        public TableQuery<T> Where(Expression<Func<T, bool>> predExpr) => new TableQuery<T>(_query.Where(predExpr));
        public TableQuery<T> OrderBy<U>(Expression<Func<T, U>> orderExpr) => new TableQuery<T>(_query.OrderBy(orderExpr));
        public TableQuery<T> ThenBy<U>(Expression<Func<T, U>> orderExpr) => new TableQuery<T>(_query.ThenBy(orderExpr));
        public T FirstOrDefault() => _query.FirstOrDefault();
        public IEnumerator<T> GetEnumerator() => _query.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
