/*
 * Holds the single SQLite connection shared by the DAOs, opened lazily from SQLitePlatform and
 * DatabasePath. Both must be set before the first GetConnection or CreateTables call, or an
 * SQLiteException is thrown. After the connection is open, later changes to either property have
 * no effect on it.
 */
using SQLite.Net.Interop;
using SQLite.Net;
using System;
using System.Collections.Generic;

namespace EltaTo.Core
{
    public class DatabaseConnector
    {
        private static readonly DatabaseConnector _instance = new DatabaseConnector();
        private SQLiteConnection _databaseConnection;
        private string _databasePath;

        public readonly object Lock = new object();
        private object _lockObject = new object ();

        public ISQLitePlatform SQLitePlatform { get; set; }

        public string DatabasePath
        {
            get { return _databasePath; }
            set { _databasePath = value; }
        }

		public static DatabaseConnector Instance{ get{ return _instance;} }

        public SQLiteConnection GetConnection()
        {
			if(_databaseConnection == null)
			{
				CheckDatabaseConnection();
			}
			return _databaseConnection;  
        }

        /// <summary>
        /// Null is checked both outside and inside the lock, so callers racing on first use create
        /// only one connection.
        /// </summary>
        private void CheckDatabaseConnection()
        {
            if (_databaseConnection == null)
            {
                lock (_lockObject)
                {
                    if (SQLitePlatform == null)
                    {
                        throw SQLiteException.New(Result.Error, "ERROR: SQLitePlatform not set!");
                    }
                    if (_databasePath == null)
                    {
                        throw SQLiteException.New(Result.Error, "ERROR: DatabasePath not set!");
                    }
                    if (_databaseConnection == null) _databaseConnection = new SQLiteConnection(SQLitePlatform, this._databasePath);
                }
            }
        }
			
        /// <summary>
        /// Opens the connection if needed, then creates one table per listed type while holding the
        /// same lock.
        /// </summary>
        public void CreateTables(List<Type> objectTypes)
        {
            CheckDatabaseConnection();
            lock (_lockObject)
            {
                foreach (var objectType in objectTypes)
                {
					_databaseConnection.CreateTable(objectType);
                }
            }
        }
    }
}
