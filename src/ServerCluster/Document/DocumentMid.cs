using System;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A document as listed for an entity.</summary>
    [Serializable]
    public class DocumentMid : Document
    {
    }
}
