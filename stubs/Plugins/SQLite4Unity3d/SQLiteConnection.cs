// Stand-in for SQLite4Unity3d: SQLite4Unity3d.SQLiteConnection, handed on to the connection of the sqlite-net-pcl package.
using System.Collections;

namespace SQLite4Unity3d
{
    public class SQLiteConnection
    {
        private readonly SQLite.SQLiteConnection _connection;

        public SQLiteConnection(string databasePath)
        {
            _connection = new SQLite.SQLiteConnection(databasePath);
        }

        public TableQuery<T> Table<T>() where T : new()
        {
            return new TableQuery<T>(_connection);
        }

        public int DeleteAll<T>()
        {
            return _connection.DeleteAll<T>();
        }

        public int InsertAll(IEnumerable objects)
        {
            return _connection.InsertAll(objects);
        }
    }
}
