using System;
using System.Collections.Generic;
using System.Threading;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>Data access for document categories.</summary>
    public static class DocumentCategoryOps
    {
        public static IList<DocumentCategory> ReadAll(Access access)
        {
            throw new NotImplementedException();
        }

        /// <summary>Brings the document categories in line with the document folders.</summary>
        public static void SyncFolder(IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken)
        {
            throw new NotImplementedException();
        }
    }
}
