using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.BinaryFile
{
    /// <summary>A stored file (template, attachment, document version, scan content); its content is in the file depot.</summary>
    [Serializable]
    public class BinaryFile : EntityBase
    {
        public string FileName { get; set; }
        public long FileSize { get; set; }
    }
}
