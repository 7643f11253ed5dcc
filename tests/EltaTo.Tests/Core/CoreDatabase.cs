using System;
using System.IO;
using EltaTo.Core;
using SQLite.Net.Platform.XamarinAndroid;
using Xunit;

namespace EltaTo.Tests.Core
{
    /// <summary>
    /// The core keeps one SQLite connection per process (DatabaseConnector), so every test of the
    /// local store shares one database file in a temporary folder, emptied before each test.
    /// </summary>
    public sealed class CoreDatabase : IDisposable
    {
        readonly string _folder = Path.Combine(Path.GetTempPath(), "eltato-core-" + Guid.NewGuid().ToString("N"));

        public CoreDatabase()
        {
            Directory.CreateDirectory(_folder);
            DatabaseManager.SQLitePlatform = new SQLitePlatformAndroid();
            DatabaseManager.DatabaseFolder = Path.Combine(_folder, "sqliteftk.db");
            DatabaseManager.CreateTables();
        }

        public void Clear()
        {
            ConfigDAO.DeleteAll();
            CategoryDAO.DeleteAll();
            ClubDAO.DeleteAll();
            TeamDAO.DeleteAll();
        }

        public void Dispose() => Directory.Delete(_folder, true);
    }

    [CollectionDefinition(Name)]
    public class CoreDatabaseCollection : ICollectionFixture<CoreDatabase>
    {
        public const string Name = "core local store";
    }
}
