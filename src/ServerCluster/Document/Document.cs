using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A document kept in a folder; its content lives in its versions.</summary>
    [Serializable]
    public class Document : EntityBase
    {
        public string Name { get; set; }
        public Guid FolderId { get; set; }
        public Guid LatestVersionId { get; set; }

        /// <summary>The user who has the document checked out, or empty.</summary>
        public Guid CheckedOutUserId { get; set; }

        /// <summary>The copy of the latest version's file the user who checked the document out works on.</summary>
        public Guid CheckOutBinaryFileId { get; set; }

        /// <summary>The task the document is attached to, or empty.</summary>
        public Guid TaskId { get; set; }
    }
}
