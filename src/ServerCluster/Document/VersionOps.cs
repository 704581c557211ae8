using System;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for document versions.</summary>
    public static class VersionOps
    {
        public static VersionLong Read(Access access, Guid versionId)
        {
            throw new NotImplementedException();
        }
    }
}
