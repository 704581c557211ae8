using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Client;

using PELDEBEX.ServerCluster.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 文件版本数据库类
    /// </summary>
    public class VersionDB : MarshalByRefObject, IVersionDB
    {
        #region IVersionDB Members
        /// <summary>
        /// 通过标识ID获取文档版本
        /// </summary>
        /// <param name="versionId">版本标识</param>
        /// <returns>VersionLong</returns>
        public VersionLong Read(Guid versionId)
        {
            // The access is disposed as soon as Read returns, so the caller holds the result with
            // no access left open.
            using (Access access = Access.NewAccess())
            {
                return VersionOps.Read(access, versionId);
            }
        }

        /// <summary>
        /// Get all versions according to the document id.
        /// </summary>
        /// <param name="documentId">document id</param>
        /// <returns>Returen the list of versions.</returns>
        public IList<Document.Version> GetAllVersions(Guid documentId)
        {
            // The return type is written Document.Version because System, also imported, defines
            // its own Version type.
            using (Access access = Access.NewAccess())
            {
                return DocumentVersionOps.VersionsFromDocumentId(access, documentId);
            }
        }

        /// <summary>
        /// Report the progress when system is transfering the file.
        /// </summary>
        public event EventHandler<FileTransferEventArgs> OnProgress;

        /// <summary>
        /// To cancel the file uploading when it is transfering the file.
        /// No effect for file downloading.
        /// </summary>
        public void CancelFileUpload()
        {
            //nothing to do on the server side.
        }
        #endregion
        #region MarshalByRefObject Members
        /// <summary>
        /// MarshalByRefObject InitializeLifetimeService()
        /// </summary>
        /// <returns> return null</returns>
        public override object InitializeLifetimeService()
        {
            // Returning null keeps this object alive for as long as the host runs, with no lease
            // expiry.
            return null;
        }
        #endregion
    }
}
