/*
 * Reads a SQLite file, held open read-only for the object's lifetime, and maps rows to models.
 * Query passes the SQL through NumberMarks so each unquoted mark becomes @p0, @p1 and so on, binds
 * the arguments under those names, then feeds every column through ToMember before SetValueForKey.
 * QueryOne is Query cut to its first row.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Data.Sqlite;

namespace UnicSDK
{
    /// <summary>
    /// The client database (SQLite): a query's '?' marks take the arguments in order, and each row
    /// becomes a T, its columns handed to IModel.SetValueForKey by name, converted to the type of
    /// the property of that name where the model has one.
    /// </summary>
    public class DataService
    {
        private readonly SqliteConnection _connection;

        public DataService(string dbPath)
        {
            // The one connection opened here serves every query until Close; read-only mode means
            // any write statement fails.
            _connection = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = dbPath, Mode = SqliteOpenMode.ReadOnly }.ToString());
            _connection.Open();
        }

        public IEnumerable<T> Query<T>(string query, params object[] args) where T : IModel
        {
            var rows = new List<T>();
            using (var command = _connection.CreateCommand())
            {
                command.CommandText = NumberMarks(query);
                for (int i = 0; i < args.Length; i++)
                {
                    // Argument i fills the mark that NumberMarks numbered @pi; a null argument is
                    // bound as DBNull, that is SQL NULL.
                    command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
                }
                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        var model = Activator.CreateInstance<T>();
                        for (int c = 0; c < reader.FieldCount; c++)
                        {
                            var key = reader.GetName(c);
                            // GetProperty matches the column name case-sensitively among public
                            // properties; a column with no such property reaches SetValueForKey
                            // unconverted.
                            model.SetValueForKey(key, ToMember(typeof(T).GetProperty(key), reader.IsDBNull(c) ? null : reader.GetValue(c)));
                        }
                        rows.Add(model);
                    }
                }
            }
            return rows;
        }

        public T QueryOne<T>(string query, params object[] args) where T : IModel
        {
            foreach (var row in Query<T>(query, args))
            {
                return row;
            }
            // No rows gives default(T), null for a class model; every matching row is still read
            // before the first is returned.
            return default(T);
        }

        public void Close()
        {
            _connection.Close();
        }

        // '?' marks outside quoted text become the numbered parameters @p0, @p1, ...
        private static string NumberMarks(string query)
        {
            var sql = new System.Text.StringBuilder();
            int n = 0;
            char quote = '\0';
            foreach (var ch in query)
            {
                if (quote != '\0')
                {
                    if (ch == quote) quote = '\0';
                }
                else if (ch == '\'' || ch == '"')
                {
                    quote = ch;
                }
                else if (ch == '?')
                {
                    // Example: "a = ? AND b = '?' AND c = ?" becomes "a = @p0 AND b = '?' AND c =
                    // @p1".
                    sql.Append("@p").Append(n++);
                    continue;
                }
                sql.Append(ch);
            }
            return sql.ToString();
        }

        private static object ToMember(PropertyInfo property, object value)
        {
            if (value == null || property == null)
            {
                return value;
            }
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (type.IsInstanceOfType(value))
            {
                return value;
            }
            if (type.IsEnum)
            {
                // Enum columns arrive as integers, so a stored 2 becomes the member whose value is
                // 2.
                return Enum.ToObject(type, Convert.ToInt64(value));
            }
            // SQLite integers are read as Int64, so an int property gets Convert.ChangeType(5L,
            // int), which is 5; the invariant culture makes text numbers parse alike on every
            // device; other types get the value as read.
            return type.IsPrimitive || type == typeof(string) || type == typeof(decimal)
                ? Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture)
                : value;
        }
    }
}
