/*
 * Document templates keyed by a file extension string: read, delete, and insert with
 * FileUploadArgs. A transfer progress event and CancelFileUpload come with the upload.
 */
using System;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Document;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IDocumentTemplateDB
    {
        DocumentTemplateLong Read(string ext);
        void Insert(DocumentTemplateLong docTemplateLong, FileUploadArgs fileUploadArgs);
        void Delete(string ext);
        event EventHandler<FileTransferEventArgs> OnProgress;
        void CancelFileUpload();
    }
}
