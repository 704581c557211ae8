/*
 * Builds SQL for the table of T from the columns EntityTable supplies and runs it on the caller's
 * Access. Reads go through Select, which maps reader columns to properties. Writes go through
 * Execute, which binds each column as @p0, @p1 and so on in the order of table.Columns; INSERT
 * relies on ColumnList naming the columns in that same order. Every method that runs a statement
 * calls Table.Ensure first. Insert and Save give an item whose Guid Id is empty a new one before
 * writing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;

namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// Stores objects of type <typeparamref name="T"/> in the table of that name (created on first use),
    /// one column per public read/write property, keyed by its Id.
    /// </summary>
    public static class EntityDao<T> where T : class
    {
        /// <summary>
        /// EntityTable.For is called on every use of Table, so most methods copy the result to a
        /// local once.
        /// </summary>
        private static EntityTable Table => EntityTable.For(typeof(T));

        /// <summary>The quoted table name, for SQL written by hand.</summary>
        public static string TableName => Table.TableName;

        /// <summary>The item with that id, or null.</summary>
        public static T Read(Access access, Guid id)
        {
            EntityTable table = Table;
            var parameters = new Parameters { { "@id", id } };
            // The key column comes from RequireId and the id is bound as @id; when nothing
            // matches, FirstOrDefault gives null.
            return Select(access, "SELECT " + table.ColumnList + " FROM " + table.TableName + " WHERE " + table.RequireId().Name + " = @id", parameters, 30)
                .FirstOrDefault();
        }

        public static IList<T> LoadAll(Access access)
        {
            // A whole-table load gets 120 seconds instead of the usual 30.
            return LoadAll(access, 120);
        }

        public static IList<T> LoadAll(Access access, int timeout)
        {
            return LoadWhere(access, null, null, timeout);
        }

        /// <summary>
        /// The items matching a WHERE clause (without the keyword; may end with ORDER BY / LIMIT, or be only
        /// an ORDER BY). Columns are the property names, e.g. <c>"OwnerId = @OwnerId ORDER BY Name"</c>.
        /// </summary>
        public static IList<T> LoadWhere(Access access, string where, Parameters parameters = null, int timeout = 30)
        {
            EntityTable table = Table;
            // For example, "OwnerId = @OwnerId ORDER BY Name" becomes "... FROM <table> WHERE
            // OwnerId = @OwnerId ORDER BY Name"; a null clause loads every row.
            return Select(access, "SELECT " + table.ColumnList + " FROM " + table.TableName + Where(where), parameters, timeout);
        }

        /// <summary>The first item matching a WHERE clause, or null.</summary>
        public static T LoadFirst(Access access, string where, Parameters parameters = null, int timeout = 30)
        {
            EntityTable table = Table;
            string sql = "SELECT " + table.ColumnList + " FROM " + table.TableName + Where(where);
            // Any " LIMIT " in the clause, even inside a string literal, stops LIMIT 1 from being
            // added; FirstOrDefault still returns only the first row.
            if (sql.IndexOf(" LIMIT ", StringComparison.OrdinalIgnoreCase) < 0)
            {
                sql += " LIMIT 1";
            }

            return Select(access, sql, parameters, timeout).FirstOrDefault();
        }

        public static int Count(Access access, string where = null, Parameters parameters = null, int timeout = 30)
        {
            Table.Ensure(access);
            object count = access.ExecuteScalar("SELECT COUNT(*) FROM " + Table.TableName + Where(where), parameters, timeout);
            // COUNT(*) is a bigint, so a count above int.MaxValue makes this conversion throw
            // OverflowException.
            return Convert.ToInt32(count);
        }

        /// <summary>Inserts the item (a new Id when it is empty); returns its Id.</summary>
        public static Guid Insert(Access access, T item)
        {
            EntityTable table = Table;
            // The Id is set on the item before the SQL is bound, so the new Guid is both stored
            // and returned.
            Guid id = AssignId(table, item);
            Execute(access, "INSERT INTO " + table.TableName + " (" + table.ColumnList + ") VALUES (" + ValueList(table) + ")", item);
            return id;
        }

        /// <summary>Updates every column of the stored item with the same Id.</summary>
        public static void Update(Access access, T item)
        {
            EntityTable table = Table;
            EntityColumn id = table.RequireId();
            // The indexes match Execute's @p0, @p1 binding. With columns [Id, Name, Rate] this
            // yields "Name = @p1, Rate = @p2", and the WHERE clause uses @p0.
            string assignments = string.Join(", ", table.Columns.Select((c, i) => c == id ? null : c.Name + " = @p" + i).Where(a => a != null));
            // A table whose only column is the key has nothing to set, so no statement runs.
            if (assignments.Length == 0)
            {
                return;
            }

            Execute(access, "UPDATE " + table.TableName + " SET " + assignments + " WHERE " + id.Name + " = @p" + table.Columns.IndexOf(id), item);
        }

        /// <summary>Inserts the item, or updates it when one with its Id is stored; returns its Id.</summary>
        public static Guid Save(Access access, T item)
        {
            EntityTable table = Table;
            EntityColumn idColumn = table.RequireId();
            Guid id = AssignId(table, item);
            // This is an upsert: the same example gives "ON CONFLICT (Id) DO UPDATE SET Name =
            // EXCLUDED.Name, Rate = EXCLUDED.Rate", and PostgreSQL needs a unique index or key on
            // Id for it.
            string assignments = string.Join(", ", table.Columns.Where(c => c != idColumn).Select(c => c.Name + " = EXCLUDED." + c.Name));
            // A key-only table has nothing to update, so an existing row is left as it is.
            string conflict = assignments.Length == 0 ? " DO NOTHING" : " DO UPDATE SET " + assignments;
            Execute(access, "INSERT INTO " + table.TableName + " (" + table.ColumnList + ") VALUES (" + ValueList(table) + ") ON CONFLICT (" + idColumn.Name + ")" + conflict, item);
            return id;
        }

        public static void Delete(Access access, Guid id)
        {
            EntityTable table = Table;
            table.Ensure(access);
            access.Execute("DELETE FROM " + table.TableName + " WHERE " + table.RequireId().Name + " = @id", new Parameters { { "@id", id } });
        }

        public static void Delete(Access access, T item)
        {
            if (item == null)
            {
                return;
            }

            EntityTable table = Table;
            table.Ensure(access);
            EntityColumn id = table.RequireId();
            // ToParameter's result becomes the value of @id; when it is an NpgsqlParameter, Access
            // renames it to @id and uses it directly.
            access.Execute("DELETE FROM " + table.TableName + " WHERE " + id.Name + " = @id", new Parameters { { "@id", id.ToParameter("@id", item) } });
        }

        /// <summary>Deletes the items matching a WHERE clause; returns how many.</summary>
        public static int DeleteWhere(Access access, string where, Parameters parameters = null, int timeout = 30)
        {
            Table.Ensure(access);
            // A null or blank clause deletes every row of the table.
            return access.Execute("DELETE FROM " + Table.TableName + Where(where), parameters, timeout);
        }

        private static IList<T> Select(Access access, string sql, Parameters parameters, int timeout)
        {
            EntityTable table = Table;
            table.Ensure(access);
            var result = new List<T>();
            using (NpgsqlCommand command = access.CreateCommand(sql, parameters, timeout))
            using (NpgsqlDataReader reader = command.ExecuteReader())
            {
                // Reader columns are mapped to properties once, and the map is reused for every
                // row.
                EntityColumn[] map = table.MapColumns(reader);
                while (reader.Read())
                {
                    result.Add((T)table.Materialize(reader, map));
                }
            }

            return result;
        }

        private static void Execute(Access access, string sql, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            EntityTable table = Table;
            table.Ensure(access);
            // Parameters are added after CreateCommand as p0, p1 and so on; Npgsql matches them to
            // the @p0, @p1 placeholders.
            using (NpgsqlCommand command = access.CreateCommand(sql, null, 30))
            {
                for (int i = 0; i < table.Columns.Count; i++)
                {
                    command.Parameters.Add(table.Columns[i].ToParameter("p" + i, item));
                }

                command.ExecuteNonQuery();
            }
        }

        private static Guid AssignId(EntityTable table, T item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }

            EntityColumn id = table.RequireId();
            object value = id.Property.GetValue(item);
            if (value is Guid guid)
            {
                if (guid == Guid.Empty)
                {
                    guid = Guid.NewGuid();
                    // The item passed in is modified, so the caller sees its new Id.
                    id.Property.SetValue(item, guid);
                }

                return guid;
            }

            // An Id property that is not a Guid is left alone, and Guid.Empty is returned.
            return Guid.Empty;
        }

        private static string ValueList(EntityTable table)
        {
            // Three columns give "@p0, @p1, @p2", matching the names Execute binds.
            return string.Join(", ", table.Columns.Select((c, i) => "@p" + i));
        }

        private static string Where(string where)
        {
            if (string.IsNullOrWhiteSpace(where))
            {
                return string.Empty;
            }

            string trimmed = where.TrimStart();
            // A clause that holds only ORDER BY or LIMIT, or that already starts with WHERE, is
            // kept as it is after its leading blanks are dropped; e.g. "  ORDER BY Name" gives "
            // ORDER BY Name".
            if (trimmed.StartsWith("ORDER BY", StringComparison.OrdinalIgnoreCase) || trimmed.StartsWith("LIMIT", StringComparison.OrdinalIgnoreCase))
            {
                return " " + trimmed;
            }

            if (trimmed.StartsWith("WHERE ", StringComparison.OrdinalIgnoreCase))
            {
                return " " + trimmed;
            }

            return " WHERE " + trimmed;
        }
    }
}
