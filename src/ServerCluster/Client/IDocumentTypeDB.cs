/*
 * Storage of document types by Guid: read one or all of them, insert returning a Guid, update, and
 * delete.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Document;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IDocumentTypeDB
    {
        DocumentType Read(Guid documentTypeId);
        IList<DocumentType> ReadAll();
        Guid Insert(DocumentType documentType);
        void Update(DocumentType documentType);
        void Delete(Guid documentTypeId);
    }
}
