using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Common
{
    /// <summary>An MS Word mail-merge template stored as a binary file.</summary>
    [Serializable]
    public class MSWordTemplate : EntityBase
    {
        public string Name { get; set; }
        public Guid BinaryFileId { get; set; }
        public MSWordTemplateType TemplateType { get; set; }
        public bool IsDefault { get; set; }
    }
}
