using System;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A document with the entity that owns it and the file of one of its versions.</summary>
    [Serializable]
    public class DocumentLong : Document
    {
        public Object.Entity Entity { get; set; }

        /// <summary>The file of the version read.</summary>
        public Guid BinaryFileId { get; set; }
    }
}
