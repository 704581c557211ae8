using System;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A document template with what belongs to it.</summary>
    [Serializable]
    public class DocumentTemplateLong
    {
        public DocumentTemplate DocumentTemplate { get; set; }
    }
}
