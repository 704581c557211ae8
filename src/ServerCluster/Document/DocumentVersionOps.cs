using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for the versions of a document.</summary>
    public static class DocumentVersionOps
    {
        public static IList<Version> VersionsFromDocumentId(Access access, Guid documentId)
        {
            throw new NotImplementedException();
        }
    }
}
