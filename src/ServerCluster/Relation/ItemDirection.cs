namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>Whether an item (e-mail, call, ...) came to or went from the entity it is related to.</summary>
    public enum ItemDirection
    {
        None = 0,
        Incoming = 1,
        Outgoing = 2
    }
}
