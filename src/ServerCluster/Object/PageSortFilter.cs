/*
 * Request and response shapes for paged lists. PageSortFilter carries the page, page size, scope,
 * sorters and filters. ListResponse returns the requested data with a total. UpdateBag groups
 * added, updated and deleted items for one call. Filter values are strings whatever the type of
 * the field.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Object
{
    public enum SortDirection
    {
        Ascending,
        Descending
    }

    public enum FilterOperation
    {
        Equal,
        NotEqual,
        GreaterThan,
        GreaterThanOrEqual,
        LessThan,
        LessThanOrEqual,
        Contains
    }

    public enum Scope
    {
        Own,
        AllInDomain
    }

    [Serializable]
    public class Sorter
    {
        public Sorter()
        {
        }

        /// <summary>
        /// The direction defaults to Ascending when it is left out.
        /// </summary>
        public Sorter(string field, SortDirection direction = SortDirection.Ascending)
        {
            Field = field;
            Direction = direction;
        }

        public string Field { get; set; }
        public SortDirection Direction { get; set; }
    }

    [Serializable]
    public class Filter
    {
        public Filter()
        {
        }

        /// <summary>
        /// The operation defaults to Equal when it is left out.
        /// </summary>
        public Filter(string field, string value, FilterOperation operation = FilterOperation.Equal)
        {
            Field = field;
            Value = value;
            Operation = operation;
        }

        public string Field { get; set; }
        public string Value { get; set; }
        public FilterOperation Operation { get; set; }
    }

    /// <summary>Paging (1-based page number; page size 0 = all), sorting and filtering of a list request.</summary>
    [Serializable]
    public class PageSortFilter
    {
        /// <summary>
        /// With these defaults, a new request asks for page 1 with size 0, that is, every item.
        /// </summary>
        public int PageNumber { get; set; } = 1;
        public int PageSize { get; set; }
        public Scope Scope { get; set; }
        /// <summary>
        /// Both lists start empty, not null, so a request without sorters or filters can be
        /// iterated directly.
        /// </summary>
        public List<Sorter> Sorters { get; set; } = new List<Sorter>();
        public List<Filter> Filters { get; set; } = new List<Filter>();
    }

    [Serializable]
    public class ListResponse<T>
    {
        /// <summary>
        /// Starts with an empty list and a Total of 0.
        /// </summary>
        public ListResponse()
        {
            Data = new List<T>();
        }

        /// <summary>
        /// Data and Total are set independently; nothing here checks that Total matches Data.Count.
        /// </summary>
        public ListResponse(IList<T> data, int total)
        {
            Data = data;
            Total = total;
        }

        public IList<T> Data { get; set; }
        public int Total { get; set; }
    }

    /// <summary>Changes of a list sent in one call: items added, updated and deleted.</summary>
    [Serializable]
    public class UpdateBag<T>
    {
        /// <summary>
        /// All three lists start empty, so a bag with only deletions has empty Added and Updated
        /// lists, not null ones.
        /// </summary>
        public IList<T> Added { get; set; } = new List<T>();
        public IList<T> Updated { get; set; } = new List<T>();
        public IList<T> Deleted { get; set; } = new List<T>();
    }
}
