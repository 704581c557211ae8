using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Common
{
    /// <summary>A merge field offered in MS Word templates.</summary>
    [Serializable]
    public class MSWordField : EntityBase
    {
        public string Name { get; set; }
    }
}
