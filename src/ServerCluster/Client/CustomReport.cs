using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>
    /// A report built on the server: its columns and one dictionary per row (column name to value).
    /// </summary>
    [Serializable]
    public class CustomReport
    {
        public IList<ColumnMeta> ColumnMetas { get; set; } = new List<ColumnMeta>();

        public IList<Dictionary<string, object>> Rows { get; set; } = new List<Dictionary<string, object>>();
    }
}
