using System;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A version of a document as read by a client.</summary>
    [Serializable]
    public class VersionLong : Version
    {
    }
}
