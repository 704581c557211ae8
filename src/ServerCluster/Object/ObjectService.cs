/*
 * Gives stored-object services shared reads and writes over EntityDao<T>, each call opening its
 * own access, with UpdateBag changes applied in one transaction. Listing happens in memory:
 * LoadAll fetches every row, and Page filters, sorts and pages the result by property name. IsUsed
 * checks whether other stored types refer to an id, using property lists that FindReferences
 * builds once and References keeps.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>
    /// The shared members of the services of stored objects: load with paging, sorting and filtering, get, save,
    /// update from an UpdateBag, delete, and whether another stored object refers to an id.
    /// </summary>
    public class ObjectService<T> : IObjectService<T> where T : class, IObjectBase
    {
        /// <summary>
        /// A static field of a generic class exists once per closed type, so each
        /// ObjectService&lt;T&gt; has its own dictionary, which holds only T's entry.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, IList<PropertyInfo>> References =
            new ConcurrentDictionary<Type, IList<PropertyInfo>>();

        public virtual ListResponse<T> LoadAll(PageSortFilter pageSortFilter)
        {
            return Page(LoadAll(), pageSortFilter);
        }

        public virtual IList<T> LoadAll()
        {
            using (var access = Access.NewAccess())
            {
                return EntityDao<T>.LoadAll(access);
            }
        }

        public virtual T Get(Guid id)
        {
            using (var access = Access.NewAccess())
            {
                return EntityDao<T>.Read(access, id);
            }
        }

        public virtual T Save(T item)
        {
            using (var access = Access.NewAccess())
            {
                EntityDao<T>.Save(access, item);
            }
            return item;
        }

        /// <summary>
        /// Returns the row read back after the update, not the passed instance, or null if no row
        /// with that id exists.
        /// </summary>
        public virtual T Update(T item)
        {
            using (var access = Access.NewAccess())
            {
                EntityDao<T>.Update(access, item);
                return EntityDao<T>.Read(access, item.Id);
            }
        }

        public virtual UpdateBag<T> Update(UpdateBag<T> bag)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                // Deletes run first, then inserts, then updates, all in one transaction; a null
                // list counts as empty.
                foreach (var item in bag.Deleted ?? new List<T>())
                {
                    EntityDao<T>.Delete(access, item.Id);
                }
                foreach (var item in bag.Added ?? new List<T>())
                {
                    EntityDao<T>.Insert(access, item);
                }
                foreach (var item in bag.Updated ?? new List<T>())
                {
                    EntityDao<T>.Update(access, item);
                }
                access.CommitTransaction();
                // Items are read back after the commit: updated items that are no longer found are
                // dropped, added ones are kept even if null, and the deleted list is returned as
                // given.
                return new UpdateBag<T>
                {
                    Added = (bag.Added ?? new List<T>()).Select(i => EntityDao<T>.Read(access, i.Id)).ToList(),
                    Updated = (bag.Updated ?? new List<T>()).Select(i => EntityDao<T>.Read(access, i.Id)).Where(i => i != null).ToList(),
                    Deleted = bag.Deleted ?? new List<T>()
                };
            }
        }

        public virtual void Delete(Guid id)
        {
            using (var access = Access.NewAccess())
            {
                EntityDao<T>.Delete(access, id);
            }
        }

        /// <summary>True when a stored object of another type holds the id in a property named after T (e.g. TaxId), or holds a T with that id.</summary>
        public virtual bool IsUsed(Guid id)
        {
            using (var access = Access.NewAccess())
            {
                // Stops at the first property with a match. Example: for T named Tax, a Guid
                // property TaxId is compared as column = @id, while a property of type Tax is
                // stored as JSON and its Id field is compared as text.
                foreach (var property in References.GetOrAdd(typeof(T), FindReferences))
                {
                    var table = EntityTable.For(property.ReflectedType);
                    table.Ensure(access);
                    var column = table.Columns.First(c => c.Property.Name == property.Name).Name;
                    var count = access.ExecuteScalar("SELECT COUNT(*) FROM " + table.TableName + " WHERE " + column + (property.PropertyType == typeof(T) ? "->>'Id' = @id::text" : " = @id"),
                        new Parameters { { "@id", id } });
                    if (Convert.ToInt64(count) > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>Filters, sorts (by property names) and pages a list as the request asks; page size 0 = all.</summary>
        public static ListResponse<TItem> Page<TItem>(IEnumerable<TItem> items, PageSortFilter pageSortFilter)
        {
            pageSortFilter = pageSortFilter ?? new PageSortFilter();
            foreach (var filter in pageSortFilter.Filters ?? new List<Filter>())
            {
                var property = typeof(TItem).GetProperty(filter.Field);
                // Each filter narrows the list in turn; a field the type lacks yields a null
                // value, which Contains rejects and comparisons rank below any value.
                items = items.Where(i => Matches(property?.GetValue(i), filter)).ToList();
            }
            IOrderedEnumerable<TItem> sorted = null;
            foreach (var sorter in pageSortFilter.Sorters ?? new List<Sorter>())
            {
                var property = typeof(TItem).GetProperty(sorter.Field);
                // Unknown sort fields are skipped; the first known field orders the list and later
                // ones only break ties.
                if (property == null)
                {
                    continue;
                }
                Func<TItem, object> key = i => property.GetValue(i);
                sorted = sorter.Direction == SortDirection.Descending
                    ? (sorted == null ? items.OrderByDescending(key) : sorted.ThenByDescending(key))
                    : (sorted == null ? items.OrderBy(key) : sorted.ThenBy(key));
            }
            var list = (sorted ?? items).ToList();
            // Pages count from 1, and a page number below 1 gives the first page. Example: with 25
            // items, size 10 and page 3, 20 are skipped and 5 taken; size 0 returns all 25, and
            // the total is 25 either way.
            var page = pageSortFilter.PageSize > 0
                ? list.Skip(Math.Max(0, pageSortFilter.PageNumber - 1) * pageSortFilter.PageSize).Take(pageSortFilter.PageSize).ToList()
                : list;
            return new ListResponse<TItem>(page, list.Count);
        }

        private static bool Matches(object value, Filter filter)
        {
            if (filter.Operation == FilterOperation.Contains)
            {
                // A null value never matches; a null filter value counts as empty and so matches
                // every non-null value.
                return value != null && value.ToString().IndexOf(filter.Value ?? "", StringComparison.OrdinalIgnoreCase) >= 0;
            }
            int comparison;
            if (value == null || filter.Value == null)
            {
                comparison = value == null && filter.Value == null ? 0 : (value == null ? -1 : 1);
            }
            else if (value is DateTime date)
            {
                // Filter text that DateTime.Parse cannot read throws a FormatException.
                comparison = date.CompareTo(DateTime.Parse(filter.Value, CultureInfo.InvariantCulture));
            }
            else if (value is IConvertible && !(value is string) && !(value is System.Enum) &&
                     decimal.TryParse(filter.Value, NumberStyles.Any, CultureInfo.InvariantCulture, out var number))
            {
                // Values are compared as decimals: value 5 against filter '10' gives -1, where the
                // string branch would give 1. Strings, enums and filter text that is not a number
                // fall through to the string branch.
                comparison = Convert.ToDecimal(value, CultureInfo.InvariantCulture).CompareTo(number);
            }
            else
            {
                comparison = string.Compare(value.ToString(), filter.Value, StringComparison.OrdinalIgnoreCase);
            }
            switch (filter.Operation)
            {
                case FilterOperation.NotEqual: return comparison != 0;
                case FilterOperation.GreaterThan: return comparison > 0;
                case FilterOperation.GreaterThanOrEqual: return comparison >= 0;
                case FilterOperation.LessThan: return comparison < 0;
                case FilterOperation.LessThanOrEqual: return comparison <= 0;
                // Equal, and any operation not listed, tests for equality.
                default: return comparison == 0;
            }
        }

        private static IList<PropertyInfo> FindReferences(Type type)
        {
            // Searches only T's own assembly, at concrete IObjectBase classes other than T, taking
            // properties declared by the class itself or by an abstract base, so a concrete base's
            // properties are listed once. A property counts when it is read-write and either has
            // type T or is a Guid or Guid? whose name ends, case-sensitively, in T's name plus Id:
            // for Tax, both TaxId and DefaultTaxId count.
            return type.Assembly.GetTypes()
                .Where(t => t.IsClass && !t.IsAbstract && t != type && typeof(IObjectBase).IsAssignableFrom(t))
                .SelectMany(t => t.GetProperties().Where(p => p.DeclaringType == t || p.DeclaringType.IsAbstract))
                .Where(p => p.CanRead && p.CanWrite && (p.PropertyType == type || (p.PropertyType == typeof(Guid) || p.PropertyType == typeof(Guid?)) &&
                            p.Name.EndsWith(type.Name + "Id", StringComparison.Ordinal)))
                .ToList();
        }
    }
}
