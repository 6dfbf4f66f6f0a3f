// Stand-in for SQLite4Unity3d: SQLite4Unity3d.SQLiteConnection, handed on to the connection of the sqlite-net-pcl package.
using System.Collections;
using System.Collections.Generic;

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

        /// <summary>
        /// This gives the package's CreateTableResult as an int (0 when the table is created, 1
        /// when it is migrated). SQLite4Unity3d's CreateTable gives the number of schema entries
        /// added instead.
        /// </summary>
        public int CreateTable<T>()
        {
            return (int)_connection.CreateTable<T>();
        }

        public int DropTable<T>()
        {
            return _connection.DropTable<T>();
        }

        public int Insert(object obj)
        {
            return _connection.Insert(obj);
        }

        public int Update(object obj)
        {
            return _connection.Update(obj);
        }

        public int Delete(object obj)
        {
            return _connection.Delete(obj);
        }

        public List<T> Query<T>(string query, params object[] args) where T : new()
        {
            return _connection.Query<T>(query, args);
        }

        public int Execute(string query, params object[] args)
        {
            return _connection.Execute(query, args);
        }

        public void Close()
        {
            _connection.Close();
        }
    }
}
