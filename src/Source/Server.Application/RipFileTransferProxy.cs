/*
 * Presents a file transfer server to remote callers by wrapping the IFileTransferServer given to
 * the constructor. Most calls log their entry at debug level and forward unchanged. The overloads
 * that take no client address read it from the remoting CallContext slot ClientIPAddress and call
 * the overload that takes an address. The ILocalFileTransferServer methods cast the wrapped object
 * to that interface, so it must implement both interfaces or those calls throw
 * InvalidCastException. Opening and closing read files log and rethrow exceptions, and a null
 * lease keeps the proxy alive as long as the host.
 */
using System;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Remoting.Messaging;
using log4net;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;

namespace PELDEBEX.ServerCluster.Application
{
    public class RipFileTransferProxy : MarshalByRefObject, IFileTransferServer,ILocalFileTransferServer
    {
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IFileTransferServer m_proxy;

        /// <summary>
        /// Stores the given server as it is; no connection is made here.
        /// </summary>
        public RipFileTransferProxy(IFileTransferServer fileTransferServer)
        {
            try
            {
                m_proxy = fileTransferServer;
            }
            catch (Exception ex)
            {
                var errorMessage = "Error occurred when connecting Filetransfer Server Proxy [" + ex.Message +
                                "]";
                m_logger.Error(errorMessage, ex);
            }
        }

        public void WriteChunk(string fileId, byte[] buffer, long offset, int count)
        {
            m_logger.Debug(string.Format("Enter writeChunk({0}, ...)", fileId) );
            m_proxy.WriteChunk(fileId, buffer, offset, count);
        }

        public Guid CloseWriteFile(string fileId)
        {
            m_logger.Debug( string.Format("Enter CloseWriteFile({0})", fileId) );
            return m_proxy.CloseWriteFile(fileId);
        }

        public string CloseWriteTempFile(string fileId)
        {
            m_logger.Debug(string.Format("Enter CloseWriteTempFile({0})", fileId));
            return m_proxy.CloseWriteTempFile(fileId);
        }

        public string CloseWriteSyncFile(string fileId)
        {
            m_logger.Debug(string.Format("Enter CloseWriteSyncFile({0})", fileId));
            return m_proxy.CloseWriteSyncFile(fileId);
        }

        /// <summary>
        /// Takes the client address explicitly and forwards without logging, unlike the overload
        /// that reads the address from CallContext.
        /// </summary>
        public string OpenReadFile(Guid binaryFileId, IPAddress clientIP, out Int64 fileSize, out string fileName)
        {
            return m_proxy.OpenReadFile(binaryFileId, clientIP, out fileSize, out fileName);
        }

        public string OpenReadFile(Guid binaryFileId, out Int64 fileSize ,out string fileName)
        {
            m_logger.Debug( string.Format("Enter openReadFile({0}, ....)", binaryFileId) );

            try
            {
                // GetData gives null when no address was stored, and the cast passes that null on
                // to the wrapped server. Any exception here is logged and rethrown.
                var clientIP = (IPAddress)CallContext.GetData("ClientIPAddress");
                return m_proxy.OpenReadFile(binaryFileId, clientIP, out fileSize, out fileName);
            }
            catch (Exception ex)
            {
                m_logger.Error("Exception at openReadFile", ex);
                throw;
            }
        }

        public string OpenReadFile(string fileName, IPAddress clientIPAddress, out long fileSize)
        {
            return m_proxy.OpenReadFile(fileName, clientIPAddress, out fileSize);
        }

        /// <summary>
        /// Explicit implementation, so it is reachable only through an IFileTransferServer
        /// reference; the class's public surface exposes only the overload that takes the address.
        /// </summary>
        string IFileTransferServer.OpenReadFile(string fileName, out long fileSize)
        {
            m_logger.Debug(string.Format("Enter openReadFile({0},..)", fileName));
            var clientIP = (IPAddress)CallContext.GetData("ClientIPAddress");
            return m_proxy.OpenReadFile(fileName, clientIP, out fileSize);
        }
        public byte[] ReadChunk(string fileId, long offset, int size, out bool isComplete, out int readBytes)
        {
            m_logger.Debug( string.Format("Enter readChunk({0}, ...)", fileId) );
            return m_proxy.ReadChunk(fileId, offset, size, out isComplete, out readBytes);
        }

        public string OpenWriteFile(TransferFileInfo transferFileInfo, out long offset)
        {
            m_logger.Debug( "Enter openWriteFile" );

            return m_proxy.OpenWriteFile(transferFileInfo, out offset);
        }

        public void SeekReadFile(string fileId, long offset)
        {
            m_logger.Debug(string.Format("Enter seekReadFile({0},{1})", fileId, offset));
            m_proxy.SeekReadFile(fileId, offset);
        }

        public void CloseReadFile(string fileId,bool bDelete)
        {
            m_logger.Debug( string.Format("Enter closeReadFile({0})", fileId) );

            // Exceptions are logged with context and rethrown, so the remote caller still sees the
            // failure.
            try
            {
                m_proxy.CloseReadFile(fileId, bDelete);
            }
            catch (Exception ex)
            {
                m_logger.Error( "Exception at closeReadFile", ex );
                throw;
            }
        }

        public Guid Duplicate(Guid binaryFileId)
        {
            m_logger.Debug( string.Format("Enter duplicate({0})", binaryFileId) );
            return m_proxy.Duplicate(binaryFileId);
        }

        /// <summary>
        /// Casts the wrapped server to ILocalFileTransferServer; this method and the other local
        /// ones below skip logging.
        /// </summary>
        public string GetFilename(TransferFileInfo transferFileInfo)
        {
            return ((ILocalFileTransferServer)m_proxy).GetFilename(transferFileInfo);
        }

        public Guid DepotFile(string serverFileName, TransferFileInfo transferFileInfo)
        {
            return ((ILocalFileTransferServer) m_proxy).DepotFile(serverFileName, transferFileInfo);
        }

        public string GetPath(Guid binaryFileId)
        {
            return ((ILocalFileTransferServer)m_proxy).GetPath(binaryFileId);
        }

        public System.Collections.Generic.IList<string> GetPath(System.Collections.Generic.IList<Guid> binaryFileIds)
        {
            return ((ILocalFileTransferServer)m_proxy).GetPath(binaryFileIds);
        }

        /// <summary>
        /// The compression calls forward unchanged and without logging.
        /// </summary>
        public string CompressFiles(string[] filenames)
        {
            return m_proxy.CompressFiles(filenames);
        }

        public void UncompressFiles(string archiveFile)
        {
            m_proxy.UncompressFiles(archiveFile);
        }
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
