namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>How far a read of the items of an entity reaches.</summary>
    public enum EntityLevel
    {
        /// <summary>Only the items of the entity itself.</summary>
        Self = 0,

        /// <summary>Also the items of the entities related to it.</summary>
        Deep = 1
    }
}
