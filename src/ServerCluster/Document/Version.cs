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

        /// <summary>1 for the first version of the document, then counting up.</summary>
        public int Number { get; set; }
    }
}
