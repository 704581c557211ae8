using System;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>
    /// A column of a <see cref="CustomReport"/>.
    /// </summary>
    [Serializable]
    public class ColumnMeta
    {
        /// <summary>The key of the column in the rows.</summary>
        public string ColumnName { get; set; }

        /// <summary>The title shown for the column; the column name when empty.</summary>
        public string ColumnCaption { get; set; }

        public Type ColumnType { get; set; }

        /// <summary>True for a custom (extension) field.</summary>
        public bool IsCustom { get; set; }
    }
}
