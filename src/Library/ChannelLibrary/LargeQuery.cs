/*
 * Walks a result before it goes back to a client, to a depth fixed by the public entry point.
 * Prepare handles one value and descends through public readable properties, while PrepareItems
 * trims a List<T>, counts the items and calls Prepare on elements while depth remains. Each
 * non-simple type that passes the serializability test is remembered in a shared set, so later
 * results skip the reflection check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Library.ChannelLibrary
{
    /// <summary>
    /// Prepares results before they are returned over remoting: lists are trimmed to their size (a
    /// <see cref="List{T}"/> serializes its whole capacity), every object sent is checked to be serializable
    /// (failing early with the type's name), and very large results are logged.
    /// "Custom" results (reports, trees) are prepared one level deeper.
    /// </summary>
    public static class LargeQuery
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(typeof(LargeQuery));
        /// <summary>
        /// Shared by all threads and guarded by locking on the set itself; a type that fails is
        /// never added, so it is tested and rejected again on each call.
        /// </summary>
        private static readonly HashSet<Type> CheckedTypes = new HashSet<Type>();

        /// <summary>Results with more items than this are logged as large.</summary>
        public static int LargeResultThreshold { get; set; } = 10000;

        /// <summary>
        /// Depth 0: the list is trimmed and counted and each element's type is checked, but
        /// elements are not searched further.
        /// </summary>
        public static void HandleList<T>(IEnumerable<T> list)
        {
            Prepare(list, 0);
        }

        /// <summary>
        /// Depth 1: each element is also prepared at depth 0, so a list-valued element is trimmed
        /// and its items checked; element properties are not read.
        /// </summary>
        public static void HandleCustomList<T>(IEnumerable<T> list)
        {
            Prepare(list, 1);
        }

        /// <summary>
        /// Depth 1: the object's non-simple properties are prepared at depth 0, so a list property
        /// is trimmed; a collection passed here is treated as in HandleCustomList.
        /// </summary>
        public static void HandleObject(object value)
        {
            Prepare(value, 1);
        }

        /// <summary>
        /// Depth 2 reaches lists held by the properties of the object's properties, or by the
        /// properties of a collection's elements.
        /// </summary>
        public static void HandleCustomObject(object value)
        {
            Prepare(value, 2);
        }

        private static void Prepare(object value, int depth)
        {
            // Strings and byte arrays are enumerable but count as simple, so they return here
            // instead of being walked as characters or bytes.
            if (value == null || IsSimple(value.GetType()))
            {
                return;
            }

            CheckSerializable(value.GetType());
            if (value is IEnumerable items)
            {
                PrepareItems(items, depth);
                return;
            }

            if (depth <= 0)
            {
                return;
            }

            foreach (PropertyInfo property in value.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0 || IsSimple(property.PropertyType))
                {
                    continue;
                }

                object propertyValue;
                // Reflection wraps an exception thrown by a getter in TargetInvocationException;
                // such a property is passed over instead of failing the whole result.
                try
                {
                    propertyValue = property.GetValue(value);
                }
                catch (TargetInvocationException)
                {
                    continue;
                }

                Prepare(propertyValue, depth - 1);
            }
        }

        private static void PrepareItems(IEnumerable items, int depth)
        {
            Type type = items.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                type.GetMethod("TrimExcess")?.Invoke(items, null);
            }

            int count = 0;
            foreach (object item in items)
            {
                count++;
                if (item == null || IsSimple(item.GetType()))
                {
                    continue;
                }

                if (depth > 0)
                {
                    Prepare(item, depth - 1);
                }
                else
                {
                    CheckSerializable(item.GetType());
                }
            }

            // The count includes nulls and simple values; with the default threshold of 10000, a
            // list of exactly 10000 items is not logged and one of 10001 is.
            if (count > LargeResultThreshold)
            {
                Logger.LogWarning("A large result of {Count} items of {Type} is sent to a client.", count, type.Name);
            }
        }

        private static void CheckSerializable(Type type)
        {
            lock (CheckedTypes)
            {
                if (CheckedTypes.Contains(type))
                {
                    return;
                }
            }

            // A type passes if it is marked serializable, implements ISerializable or derives from
            // MarshalByRefObject, which is sent as a remote reference instead of a copy.
            if (!type.IsSerializable && !typeof(ISerializable).IsAssignableFrom(type) && !typeof(MarshalByRefObject).IsAssignableFrom(type))
            {
                throw new SerializationException("A result of type " + type.FullName + " cannot be sent to the client: the type is not serializable.");
            }

            lock (CheckedTypes)
            {
                CheckedTypes.Add(type);
            }
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(byte[]);
        }
    }
}
