using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>The template file of new documents with one file extension.</summary>
    [Serializable]
    public class DocumentTemplate : EntityBase
    {
        public string Extension { get; set; }
    }
}
