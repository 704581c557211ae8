using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for the versions of a document.</summary>
    public static class DocumentVersionOps
    {
        /// <summary>The versions of the document, the first one first.</summary>
        public static IList<Version> VersionsFromDocumentId(Access access, Guid documentId)
        {
            return EntityDao<Version>.LoadWhere(access, "DocumentId = @DocumentId ORDER BY Number", new Parameters { { "@DocumentId", documentId } });
        }
    }
}
