using System;
using System.Collections.Generic;
using Npgsql;

namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// Queries written by hand: a single value (first column of the first row) or rows mapped to a class.
    /// </summary>
    public static class EntityDao
    {
        /// <summary>
        /// The first row of the query: its first column for a simple <typeparamref name="T"/> (Guid, string,
        /// number, date, enum), else the row mapped by column name; default when there is no row.
        /// </summary>
        public static T Load<T>(Access access, string sql, Parameters parameters, int timeout)
        {
            IList<T> rows = LoadList<T>(access, sql, parameters, timeout, 1);
            return rows.Count > 0 ? rows[0] : default(T);
        }

        private static IList<T> LoadList<T>(Access access, string sql, Parameters parameters, int timeout, int maxRows)
        {
            var result = new List<T>();
            bool simple = IsSimple(typeof(T));
            EntityTable table = simple ? null : EntityTable.For(typeof(T));
            using (NpgsqlCommand command = access.CreateCommand(sql, parameters, timeout))
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                EntityColumn[] map = simple ? null : table.MapColumns(reader);
                while (result.Count < maxRows && reader.Read())
                {
                    if (simple)
                    {
                        object value = EntityColumn.ConvertValue(reader.GetValue(0), typeof(T));
                        result.Add(value == null ? default(T) : (T)value);
                    }
                    else
                    {
                        result.Add((T)table.Materialize(reader, map));
                    }
                }
            }

            return result;
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(byte[]);
        }
    }
}
