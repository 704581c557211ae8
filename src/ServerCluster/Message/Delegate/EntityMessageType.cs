namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// What happened to the entity a task or opportunity message is about.
    /// </summary>
    public enum EntityMessageType
    {
        None = 0,
        SystemReminder,
        OpportunityReminder
    }
}
