using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>One stored version of a document: the binary file holding its content.</summary>
    [Serializable]
    public class Version : EntityBase
    {
        public Guid DocumentId { get; set; }
        public Guid BinaryFileId { get; set; }
    }
}
