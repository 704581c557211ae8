/*
 * Reads a document version by id and lists all versions of a document, and reports and cancels
 * file uploads.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Document;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IVersionDB
    {
        VersionLong Read(Guid versionId);
        IList<Document.Version> GetAllVersions(Guid documentId);

        /// <summary>
        /// Raised with file transfer progress; CancelFileUpload stops an upload in progress.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnProgress;
        void CancelFileUpload();
    }
}
