/*
 * Static entry point for startup setup. It passes the platform and database path to the shared
 * DatabaseConnector and creates a table for each stored model type.
 */
using SQLite.Net.Interop;
using System.Collections.Generic;
using System;

namespace EltaTo.Core
{
    public class DatabaseManager
    {
        /// <summary>
        /// The value becomes, unchanged, the path that the SQLite connection opens.
        /// </summary>
        public static string DatabaseFolder
        {
            get { return DatabaseConnector.Instance.DatabasePath; }
            set { DatabaseConnector.Instance.DatabasePath = value; }
        }

        public static ISQLitePlatform SQLitePlatform
        {
			get{ return DatabaseConnector.Instance.SQLitePlatform;}
			set{ DatabaseConnector.Instance.SQLitePlatform = value;}
        }

        /// <summary>
        /// Run this only after both properties are set, since it opens the connection.
        /// </summary>
        public static void CreateTables()
        {
            DatabaseConnector.Instance.CreateTables(new List<Type>
                {
                    typeof(Config),
                    typeof(Comunidad),
					typeof(Category),
                    typeof(Club),
                    typeof(Team),
                    typeof(Match)
                });
        }
    }
}
