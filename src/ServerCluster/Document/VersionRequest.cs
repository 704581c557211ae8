using System;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A new version to store for a document: the uploaded binary file.</summary>
    [Serializable]
    public class VersionRequest
    {
        public Guid DocumentId { get; set; }
        public Guid BinaryFileId { get; set; }
    }
}
