namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>
    /// Entity names of the report field definitions (<c>EntityType</c> of a report field).
    /// </summary>
    public static class TableFieldNames
    {
        public const string TASK = "Task";
    }
}
