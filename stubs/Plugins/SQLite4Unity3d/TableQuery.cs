// Stand-in for SQLite4Unity3d: SQLite4Unity3d.TableQuery<T>, the rows of a table, read anew from the database on each enumeration.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SQLite;

namespace SQLite4Unity3d
{
    public class TableQuery<T> : IEnumerable<T> where T : new()
    {
        private readonly SQLite.SQLiteConnection _connection;

        internal TableQuery(SQLite.SQLiteConnection connection)
        {
            _connection = connection;
        }

        public IEnumerator<T> GetEnumerator()
        {
            // sqlite-net binds property setters as delegates, which it cannot do for a struct
            // (the game keeps rows such as CraftRecord in structs): such rows are read here.
            if (typeof(T).IsValueType)
            {
                return ReadValueRows().GetEnumerator();
            }
            return _connection.Table<T>().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private IEnumerable<T> ReadValueRows()
        {
            var map = _connection.GetMapping<T>();
            var statement = SQLite3.Prepare2(_connection.Handle, "select * from \"" + map.TableName + "\"");
            try
            {
                var count = SQLite3.ColumnCount(statement);
                var columns = new TableMapping.Column[count];
                for (var i = 0; i < count; i++)
                {
                    columns[i] = map.FindColumn(SQLite3.ColumnName16(statement, i));
                }
                while (SQLite3.Step(statement) == SQLite3.Result.Row)
                {
                    // The row is boxed once so that every SetValue below writes into the same
                    // struct; a write to an unboxed T would land in a copy and be lost.
                    object row = new T();
                    for (var i = 0; i < count; i++)
                    {
                        if (columns[i] != null)
                        {
                            columns[i].SetValue(row, ReadColumn(statement, i, columns[i].ColumnType));
                        }
                    }
                    yield return (T)row;
                }
            }
            finally
            {
                SQLite3.Finalize(statement);
            }
        }

        private static object ReadColumn(SQLitePCL.sqlite3_stmt statement, int index, Type type)
        {
            object value;
            switch (SQLite3.ColumnType(statement, index))
            {
                case SQLite3.ColType.Integer:
                    value = SQLite3.ColumnInt64(statement, index);
                    break;
                case SQLite3.ColType.Float:
                    value = SQLite3.ColumnDouble(statement, index);
                    break;
                case SQLite3.ColType.Text:
                    value = SQLite3.ColumnString(statement, index);
                    break;
                case SQLite3.ColType.Blob:
                    return SQLite3.ColumnByteArray(statement, index);
                default:
                    return null;
            }
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum)
            {
                // An enum is read from text by its name, or from an integer by its value; a bool
                // is true when the value converts to a nonzero integer.
                return value is string text ? Enum.Parse(target, text) : Enum.ToObject(target, value);
            }
            if (target == typeof(bool))
            {
                return Convert.ToInt64(value, CultureInfo.InvariantCulture) != 0;
            }
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
