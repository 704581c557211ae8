using System;

namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>The definition of a custom field of a company.</summary>
    [Serializable]
    public class CompanyMeta : EntityMeta
    {
    }
}
