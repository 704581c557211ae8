/*
 * Document category storage: read, insert, update and delete one category by Guid, and read the
 * full list. A sync against folders runs as a request that is started by BeginSync and followed up
 * by the members that take its id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IDocumentCategoryDB
    {
        DocumentCategory Read(Guid documentCategoryId);
        Guid Insert(DocumentCategory documentCategory);
        void Update(DocumentCategory documentCategory);
        void Delete(Guid documentCategoryId);
        IList<DocumentCategory> ReadAll();

        /// <summary>Starts bringing the document categories in line with the folders; returns the request id.</summary>
        Guid BeginSync();

        /// <summary>
        /// EndRequest, GetProgress, Cancel and EndSync each take the request id; EndSync yields a
        /// DocumentCategory.
        /// </summary>
        void EndRequest(Guid requestId);
        AsyncRequestProgress GetProgress(Guid requestId);
        void Cancel(Guid requestId);
        DocumentCategory EndSync(Guid requestId);
    }
}
