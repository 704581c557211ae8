/*
 * Stands between remote callers and an inner IFileTransferServer, forwarding every transfer call
 * to it and keeping a FileTransferMonitor informed about each open transfer. Open calls let the
 * inner server create the transfer first and then register a FileTransferSession under the
 * returned file id. Chunk reads and writes add bytes and refresh speed and last-access time, and
 * close calls remove the session. Overloads without a client address take it from the remoting
 * CallContext and pass it to the explicit-address overloads. The ILocalFileTransferServer members
 * cast the inner server to that interface, so the inner server has to implement both.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using Microsoft.Extensions.Logging;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Database;

using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.BinaryFile.Local;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.ObjectPool;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 文件传输代理类，包含对文件传输IFileTransferServer的所有操作
    /// </summary>
    public class FileServerProxy : MarshalByRefObject, IFileTransferServer, ILocalFileTransferServer
    {
        /// <summary>
        /// One logger shared by all instances, created for the type that declares this field.
        /// </summary>
        private static readonly ILogger logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// Updated by the transfer methods below. Sessions are keyed by the file id string an open
        /// call returns, so reads, writes and closes must pass that same id.
        /// </summary>
        private readonly FileTransferMonitor _transferMonitor;

        /// <summary>
        /// The inner server every call is forwarded to. It is set once in the constructor and never
        /// reassigned.
        /// </summary>
        IFileTransferServer _fileTransferServer;

        public FileServerProxy(IFileTransferServer fileTransferServer)
        {
            _transferMonitor = FileTransferMonitor.GetInstance();
            try
            {
                _fileTransferServer = fileTransferServer;
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "FileServerProxy initialization failed");
            }
        }

        public void WriteChunk(string fileId, DataObj buffer, long offset, int count)
        {
            logger.LogDebug("calling fileTransfer WriteChunk fileid:{0}", fileId);
            // Statistics are updated before the inner write, so a chunk's bytes are counted even
            // if the write then throws. The count is taken from buffer.Size, not from count.
            _transferMonitor.AddTransferredBytes(fileId, buffer.Size);
            _transferMonitor.UpdateSpeed(fileId);
            _transferMonitor.UpdateLastAccess(fileId);
            _fileTransferServer.WriteChunk(fileId, buffer, offset, count);
        }

        public Guid CloseWriteFile(string fileId)
        {
            logger.LogDebug("calling fileTransfer CloseWriteFile fileid:{0}", fileId);
            // The session is removed before the inner close, so it is gone even when the close
            // throws. The two close variants below use the same order.
            _transferMonitor.Unregister(fileId);
            return _fileTransferServer.CloseWriteFile(fileId );
        }

        public String CloseWriteTempFile(string fileId)
        {
            logger.LogDebug("calling fileTransfer CloseWriteTempFile fileid:{0}", fileId);
            _transferMonitor.Unregister(fileId);
            return _fileTransferServer.CloseWriteTempFile(fileId);
        }

        public String CloseWriteSyncFile(string fileId)
        {
            logger.LogDebug("calling fileTransfer CloseWriteSyncFile fileid:{0}", fileId);
            _transferMonitor.Unregister(fileId);
            return _fileTransferServer.CloseWriteSyncFile(fileId);
        }

        public string OpenReadFile(Guid binaryFileId, IPAddress clientIP, out long fileSize, out string fileName)
        {
            // Registration follows the inner open, so an open that throws leaves no session
            // behind.
            string fileId = _fileTransferServer.OpenReadFile(binaryFileId, clientIP, out fileSize, out fileName);
            _transferMonitor.Register(new FileTransferSession(fileId));
            return fileId;
        }

        public String OpenReadFile(Guid binaryFileId, out long fileSize, out String fileName)
        {
            logger.LogDebug("calling fileTransfer OpenReadFile binaryfileid:{0}", binaryFileId);
            try
            {
                // The cast yields null if nothing is stored under this key. It throws
                // InvalidCastException if a value of another type is stored there. The file-name
                // overload below uses the same lookup.
                IPAddress clientIP = (IPAddress)CallContext.GetData(PELDEBEX.Utils.Common.Constants.ClientIpAddress);
                return OpenReadFile(binaryFileId, clientIP, out fileSize, out fileName);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "calling fileTransfer OpenReadFile failed");
                // Rethrows the original exception with its stack trace after logging it.
                throw;
            }
        }

        public string OpenReadFile(string fileName, IPAddress clientIPAddress, out long fileSize)
        {
            string fileId = _fileTransferServer.OpenReadFile(fileName, clientIPAddress, out fileSize);
            _transferMonitor.Register(new FileTransferSession(fileId));
            return fileId;
        }

        /// <summary>
        /// This is an explicit implementation, so it is only reachable through an
        /// IFileTransferServer reference. Unlike the Guid overload, it does not log failures.
        /// </summary>
        string IFileTransferServer.OpenReadFile(string fileName, out long fileSize)
        {
            logger.LogDebug("calling fileTransfer OpenReadFile fileName:{0}", fileName);
            IPAddress clientIP = (IPAddress)CallContext.GetData(PELDEBEX.Utils.Common.Constants.ClientIpAddress);
            return OpenReadFile(fileName, clientIP, out fileSize);
        }

        public DataObj ReadChunk(string fileId, long offset, int size, out  bool isComplete, out  int readBytes)
        {
            logger.LogDebug("calling fileTransfer ReadChunk fileid:{0}", fileId);
            DataObj chunk = _fileTransferServer.ReadChunk(fileId, offset, size, out isComplete, out readBytes);
            // Counts readBytes as reported by the inner server rather than the requested size.
            _transferMonitor.AddTransferredBytes(fileId, readBytes);
            _transferMonitor.UpdateSpeed(fileId);
            _transferMonitor.UpdateLastAccess(fileId);
            return chunk;
        }

        public string OpenWriteFile(TransferFileInfo transferFileInfo, out long offset)
        {
            logger.LogDebug("calling fileTransfer OpenWriteFile");
            string fileId = _fileTransferServer.OpenWriteFile(transferFileInfo, out offset);
            _transferMonitor.Register(new FileTransferSession(fileId));
            return fileId;
        }

        public void SeekReadFile(string fileId, long offset)
        {
            logger.LogDebug("calling fileTransfer SeekReadFile fileid:{0} offset:{1}", fileId, offset);
            // Seeking does not touch the monitor; byte counts and speed change only on chunk reads
            // and writes.
            _fileTransferServer.SeekReadFile(fileId, offset);
        }

        public void CloseReadFile(string fileId, bool bDelete)
        {
            logger.LogDebug("calling fileTransfer CloseReadFile fileid:{0}", fileId);
            try
            {
                _fileTransferServer.CloseReadFile(fileId, bDelete);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "calling fileTransfer CloseReadFile failed");
                throw;
            }
            finally
            {
                // Runs whether the inner close succeeds or throws, so the session never outlives a
                // close attempt.
                _transferMonitor.Unregister(fileId);
            }
        }

        public Guid Duplicate(Guid binaryFileId)
        {
            logger.LogDebug("calling fileTransfer Duplicate binaryfileid:{0}", binaryFileId);
            return _fileTransferServer.Duplicate(binaryFileId);
        }


        public string GetFilename(TransferFileInfo transferFileInfo)
        {
            // The cast throws InvalidCastException if the inner server does not implement
            // ILocalFileTransferServer. The same holds for the three members that follow.
            return ((ILocalFileTransferServer)_fileTransferServer).GetFilename(transferFileInfo);
        }

        public Guid DepotFile(string serverFileName, TransferFileInfo transferFileInfo)
        {
            return ((ILocalFileTransferServer)_fileTransferServer).DepotFile(serverFileName, transferFileInfo);
        }

        public string GetPath(Guid binaryFileId)
        {
            return ((ILocalFileTransferServer)_fileTransferServer).GetPath(binaryFileId);
        }

        public IList<string> GetPath(IList<Guid> binaryFileIds)
        {
            return ((ILocalFileTransferServer)_fileTransferServer).GetPath(binaryFileIds);
        }


        public string CompressFiles(string[] filenames)
        {
            // Compression and decompression pass straight through and are not tracked by the
            // monitor.
            return _fileTransferServer.CompressFiles(filenames);
        }

        public void DecompressFiles(string archiveFile)
        {
            _fileTransferServer.DecompressFiles(archiveFile);
        }
        /// <summary>
        /// Returning null gives this remoted object no lease, so .NET Remoting keeps it alive for
        /// the life of the application domain.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
