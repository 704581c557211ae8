/*
 * Maps one entity property to a database column and converts its values in both directions. The
 * constructor settles the column type once: enums become integer, scalar types come from a fixed
 * table, and any other type is stored whole as jsonb. ToParameter reads the property off an item
 * to build a command parameter. FromDb turns a reader value back into the property type, either by
 * JSON deserialization or through ConvertValue, which EntityDao also calls directly to convert
 * single query results.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json;
using Npgsql;
using NpgsqlTypes;

namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// One stored property: its column name, PostgreSQL type and value conversions.
    /// </summary>
    internal sealed class EntityColumn
    {
        /// <summary>
        /// Only these exact types get a native column type; every other non-enum type falls through
        /// to jsonb.
        /// </summary>
        private static readonly Dictionary<Type, string> PgTypes = new Dictionary<Type, string>
        {
            { typeof(Guid), "uuid" },
            { typeof(string), "text" },
            { typeof(int), "integer" },
            { typeof(long), "bigint" },
            { typeof(decimal), "numeric" },
            { typeof(double), "double precision" },
            { typeof(bool), "boolean" },
            { typeof(DateTime), "timestamp" }
        };

        private readonly Type _valueType;

        public EntityColumn(PropertyInfo property)
        {
            Property = property;
            BareName = property.Name.ToLowerInvariant();
            Name = EntityTable.Quote(property.Name);
            // Nullable properties map as their underlying type, so an int? property gets "integer"
            // and is converted back as int.
            _valueType = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            // Enums are checked before the table because they are stored as their numeric value,
            // which ConvertValue turns back with Enum.ToObject.
            if (_valueType.IsEnum)
            {
                PgType = "integer";
            }
            else if (PgTypes.TryGetValue(_valueType, out string pgType))
            {
                PgType = pgType;
            }
            else
            {
                // Lists, nested classes and any other unlisted type are serialized in full into
                // one jsonb value.
                PgType = "jsonb";
                IsJson = true;
            }
        }

        public PropertyInfo Property { get; }

        public string Name { get; }

        public string BareName { get; }

        public string PgType { get; }

        public bool IsJson { get; }

        public NpgsqlParameter ToParameter(string name, object item)
        {
            // A null item gives a null value instead of a failed property read.
            object value = item == null ? null : Property.GetValue(item);
            if (IsJson)
            {
                // The declared property type and the shared settings are used here, so FromDb can
                // deserialize the text back into the same type.
                return new NpgsqlParameter(name, NpgsqlDbType.Jsonb)
                {
                    Value = value == null ? (object)DBNull.Value : JsonConvert.SerializeObject(value, Property.PropertyType, EntityTable.JsonSettings)
                };
            }

            return new NpgsqlParameter(name, Access.ToDbValue(value));
        }

        public object FromDb(object value)
        {
            // Both null and DBNull mean that the column holds no value.
            if (value == null || value == DBNull.Value)
            {
                return null;
            }

            if (IsJson)
            {
                // The stored JSON is converted to a string and deserialized into the declared
                // property type with the same settings used to write it.
                return JsonConvert.DeserializeObject(Convert.ToString(value, CultureInfo.InvariantCulture), Property.PropertyType, EntityTable.JsonSettings);
            }

            return ConvertValue(value, _valueType);
        }

        internal static object ConvertValue(object value, Type type)
        {
            if (value == null || value == DBNull.Value)
            {
                return null;
            }

            // Values are converted to the underlying type; the boxed result still fits a nullable
            // property.
            type = Nullable.GetUnderlyingType(type) ?? type;
            // When the reader already returns the wanted type, for example a Guid from a uuid
            // column, the value is returned unchanged.
            if (type.IsInstanceOfType(value))
            {
                return value;
            }

            if (type.IsEnum)
            {
                // A name is parsed ignoring case, and a number is widened to long first; for
                // example, 2 from an integer column becomes the member whose value is 2.
                return value is string name ? System.Enum.Parse(type, name, true) : System.Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }

            if (type == typeof(Guid))
            {
                return Guid.Parse(Convert.ToString(value, CultureInfo.InvariantCulture));
            }

            if (type == typeof(string))
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }

            // A timestamp read as DateTime is wrapped here because Convert.ChangeType cannot
            // produce a DateTimeOffset.
            if (type == typeof(DateTimeOffset) && value is DateTime dateTime)
            {
                return new DateTimeOffset(dateTime);
            }

            // Other numeric conversions, such as long to int, go through ChangeType, which throws
            // when the value does not fit.
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
