/*
 * Maps a class to a PostgreSQL table by reflection and creates that table when it is first needed.
 * For builds one description per type and caches it. The constructor takes each public read/write
 * property as a column and keeps the Id property as the key. Ensure creates the table and adds any
 * missing columns once per connection string and type, under a process lock and a database
 * advisory lock. Readers call MapColumns once per result and then Materialize for each row with
 * that map.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Npgsql;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// How a class is stored: table = type name, one column per public read/write property. Identifiers are
    /// folded to lower case (and quoted), so plain SQL (<c>SELECT FirstName FROM Contact</c>) reaches them.
    /// </summary>
    internal sealed class EntityTable
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// One description per type, built on the first For call and shared after that.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, EntityTable> Tables = new ConcurrentDictionary<Type, EntityTable>();
        /// <summary>
        /// Pairs of connection string and type that are already ensured; only the key's presence
        /// matters, so each database is checked on its own.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> EnsuredTables = new ConcurrentDictionary<string, bool>();

        internal static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        private readonly Type _type;

        private EntityTable(Type type)
        {
            _type = type;
            string name = type.Name;
            // Generic type names carry a backtick and arity, so List`1 becomes the table "list".
            int tick = name.IndexOf('`');
            TableName = Quote(tick > 0 ? name.Substring(0, tick) : name);

            // Keyed ignoring case, so two properties whose names differ only in case give a single
            // column.
            var columns = new Dictionary<string, EntityColumn>(StringComparer.OrdinalIgnoreCase);
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Skips indexers and properties with a non-public getter or setter, because the
                // parameterless GetGetMethod and GetSetMethod return only public accessors.
                if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0
                    || property.GetGetMethod() == null || property.GetSetMethod() == null)
                {
                    continue;
                }

                // A name seen twice comes from a property hidden with new. The entry is replaced
                // only when the new property's declaring type derives from the stored one's, so
                // the most derived property wins whatever order reflection lists them in.
                if (columns.TryGetValue(property.Name, out EntityColumn existing)
                    && !existing.Property.DeclaringType.IsAssignableFrom(property.DeclaringType))
                {
                    continue;
                }

                columns[property.Name] = new EntityColumn(property);
            }

            Columns = columns.Values.ToList();
            // Stays null when no property is named Id in any casing; RequireId turns that into an
            // exception.
            columns.TryGetValue("Id", out EntityColumn id);
            IdColumn = id;
            ColumnList = string.Join(", ", Columns.Select(c => c.Name));
        }

        public string TableName { get; }

        public IList<EntityColumn> Columns { get; }

        public EntityColumn IdColumn { get; }

        public string ColumnList { get; }

        public static EntityTable For(Type type)
        {
            return Tables.GetOrAdd(type, t => new EntityTable(t));
        }

        public static string Quote(string identifier)
        {
            // Lowercasing matches PostgreSQL's folding of unquoted names, and an embedded quote is
            // doubled: FirstName gives "firstname".
            return "\"" + identifier.ToLowerInvariant().Replace("\"", "\"\"") + "\"";
        }

        public EntityColumn RequireId()
        {
            if (IdColumn == null)
            {
                throw new InvalidOperationException("Type " + _type.FullName + " has no Id property to store it by.");
            }

            return IdColumn;
        }

        /// <summary>
        /// Creates the table (and its missing columns) on first use, on a connection of its own.
        /// </summary>
        public void Ensure(Access access)
        {
            string connectionString = access.ConnectionStringInUse;
            string key = connectionString + "|" + _type.AssemblyQualifiedName;
            // Unlocked fast path; the check is repeated under the lock so that two racing threads
            // create the table only once.
            if (EnsuredTables.ContainsKey(key))
            {
                return;
            }

            lock (EnsuredTables)
            {
                if (EnsuredTables.ContainsKey(key))
                {
                    return;
                }

                using (NpgsqlConnection connection = Access.OpenMaintenanceConnection(connectionString))
                using (NpgsqlTransaction transaction = connection.BeginTransaction())
                {
                    // Strips the outer quotes and undoes the doubling, giving the name as
                    // information_schema stores it.
                    string bareName = TableName.Substring(1, TableName.Length - 2).Replace("\"\"", "\"");
                    // The transaction-scoped advisory lock, keyed by the table name, serializes
                    // this step across processes that share the database; commit or rollback
                    // releases it.
                    Execute(connection, transaction, "SELECT pg_advisory_xact_lock(hashtext(@name))", bareName);

                    var definitions = Columns.Select(c => c.Name + " " + c.PgType + (c == IdColumn ? " PRIMARY KEY" : string.Empty));
                    // IF NOT EXISTS leaves an existing table as it is, so the next step adds the
                    // columns it lacks.
                    Execute(connection, transaction, "CREATE TABLE IF NOT EXISTS " + TableName + " (" + string.Join(", ", definitions) + ")", null);

                    var existing = new HashSet<string>(StringComparer.Ordinal);
                    using (var command = new NpgsqlCommand(
                        "SELECT column_name FROM information_schema.columns WHERE table_schema = current_schema() AND table_name = @name",
                        connection, transaction))
                    {
                        command.Parameters.AddWithValue("name", bareName);
                        using (NpgsqlDataReader reader = command.ExecuteReader())
                        {
                            while (reader.Read())
                            {
                                existing.Add(reader.GetString(0));
                            }
                        }
                    }

                    // Only missing columns are added; columns the class no longer has are left in
                    // place.
                    foreach (EntityColumn column in Columns.Where(c => !existing.Contains(c.BareName)))
                    {
                        Execute(connection, transaction, "ALTER TABLE " + TableName + " ADD COLUMN IF NOT EXISTS " + column.Name + " " + column.PgType, null);
                        Logger.LogInformation("Column {Column} was added to table {Table}.", column.BareName, bareName);
                    }

                    transaction.Commit();
                }

                // Recorded only after commit: if any step throws, the key stays absent and the
                // next call tries again.
                EnsuredTables[key] = true;
            }
        }

        /// <summary>Creates an instance from the current row (columns matched to properties by name).</summary>
        public object Materialize(IDataRecord record, EntityColumn[] columnsByOrdinal)
        {
            object item = CreateInstance();
            for (int i = 0; i < columnsByOrdinal.Length; i++)
            {
                EntityColumn column = columnsByOrdinal[i];
                if (column == null)
                {
                    continue;
                }

                object value = column.FromDb(record.GetValue(i));
                // A database null is not written into a non-nullable value-type property, which
                // keeps what the new instance holds; reference types and Nullable<T> do receive
                // null.
                if (value != null || !column.Property.PropertyType.IsValueType || Nullable.GetUnderlyingType(column.Property.PropertyType) != null)
                {
                    column.Property.SetValue(item, value);
                }
            }

            return item;
        }

        public EntityColumn[] MapColumns(IDataRecord record)
        {
            // Result names are matched to BareName ignoring case, and a name with no column leaves
            // null in its slot, which Materialize skips.
            var byName = Columns.ToDictionary(c => c.BareName, StringComparer.OrdinalIgnoreCase);
            var map = new EntityColumn[record.FieldCount];
            for (int i = 0; i < record.FieldCount; i++)
            {
                byName.TryGetValue(record.GetName(i), out map[i]);
            }

            return map;
        }

        private object CreateInstance()
        {
            ConstructorInfo constructor = _type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
            // A parameterless constructor, public or not, comes first. Without one,
            // GetUninitializedObject runs no constructor or field initializer.
            return constructor != null ? constructor.Invoke(null) : FormatterServices.GetUninitializedObject(_type);
        }

        private static void Execute(NpgsqlConnection connection, NpgsqlTransaction transaction, string sql, string name)
        {
            using (var command = new NpgsqlCommand(sql, connection, transaction))
            {
                if (name != null)
                {
                    command.Parameters.AddWithValue("name", name);
                }

                command.ExecuteNonQuery();
            }
        }
    }
}
