// Stands in for SQLite.Net.Interop, SQLiteException and SQLite.Net.Platform.XamarinAndroid: sqlite-net-pcl brings its
// own native SQLite, so the platform object carries nothing; the exception is sqlite-net-pcl's own.
namespace SQLite.Net.Interop
{
    public interface ISQLitePlatform { }

    public enum Result { Error = global::SQLite.SQLite3.Result.Error }
}

namespace SQLite.Net
{
    public class SQLiteException : global::SQLite.SQLiteException
    {
        SQLiteException(Interop.Result r, string message) : base((global::SQLite.SQLite3.Result)r, message) { }

        public static SQLiteException New(Interop.Result r, string message) => new SQLiteException(r, message);
    }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public class SQLitePlatformAndroid : Interop.ISQLitePlatform { }
}
