using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A type a document can have.</summary>
    [Serializable]
    public class DocumentType : EntityBase
    {
        public string Name { get; set; }
    }
}
