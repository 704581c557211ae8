using System;

namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>The definition of a custom field of an opportunity.</summary>
    [Serializable]
    public class OpportunityMeta : EntityMeta
    {
    }
}
