using System;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A document with the entity that owns it.</summary>
    [Serializable]
    public class DocumentLong : Document
    {
        public Object.Entity Entity { get; set; }
    }
}
