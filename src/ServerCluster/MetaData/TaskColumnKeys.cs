namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>
    /// Report columns of the task report that need more than the task's own value.
    /// </summary>
    public static class TaskColumnKeys
    {
        /// <summary>The names of the users the task is assigned to.</summary>
        public const string ASSIGNEES = "Assignees";

        /// <summary>The task's owner, shown by user name.</summary>
        public const string TO_CONTACT = TableFieldNames.TASK + ".Property.OwnerId";

        /// <summary>The user who created the task, shown by user name.</summary>
        public const string RELATED_TO = TableFieldNames.TASK + ".Property.CreatedById";
    }
}
