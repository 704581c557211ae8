using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Extension
{
    /// <summary>The custom-field values of a record (its id), by field name.</summary>
    [Serializable]
    public class ObjectExtension : EntityBase
    {
        public IDictionary<string, object> Extensions { get; set; } = new Dictionary<string, object>();
    }
}
