using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A category with the users it is shared to.</summary>
    [Serializable]
    public class CategoryLong
    {
        public Category Category { get; set; }
        public IList<Guid> SharedToUsers { get; set; } = new List<Guid>();
    }
}
