using System;
using System.Collections.Generic;
using System.Net;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.BinaryFile.Local;
using PELDEBEX.Utils.ObjectPool;

namespace PELDEBEX.ServerCluster.BinaryFile
{
    /// <summary>
    /// Stores and serves the files of the server in chunks.
    /// </summary>
    public class FileTransferServer : MarshalByRefObject, IFileTransferServer, ILocalFileTransferServer
    {
        public string OpenWriteFile(TransferFileInfo transferFileInfo, out long offset)
        {
            throw new NotImplementedException();
        }

        public void WriteChunk(string fileId, DataObj buffer, long offset, int count)
        {
            throw new NotImplementedException();
        }

        public Guid CloseWriteFile(string fileId)
        {
            throw new NotImplementedException();
        }

        public string CloseWriteTempFile(string fileId)
        {
            throw new NotImplementedException();
        }

        public string CloseWriteSyncFile(string fileId)
        {
            throw new NotImplementedException();
        }

        public string OpenReadFile(Guid binaryFileId, out long fileSize, out string fileName)
        {
            throw new NotImplementedException();
        }

        public string OpenReadFile(Guid binaryFileId, IPAddress clientIP, out long fileSize, out string fileName)
        {
            throw new NotImplementedException();
        }

        public string OpenReadFile(string fileName, out long fileSize)
        {
            throw new NotImplementedException();
        }

        public string OpenReadFile(string fileName, IPAddress clientIPAddress, out long fileSize)
        {
            throw new NotImplementedException();
        }

        public DataObj ReadChunk(string fileId, long offset, int size, out bool isComplete, out int readBytes)
        {
            throw new NotImplementedException();
        }

        public void SeekReadFile(string fileId, long offset)
        {
            throw new NotImplementedException();
        }

        public void CloseReadFile(string fileId, bool bDelete)
        {
            throw new NotImplementedException();
        }

        public Guid Duplicate(Guid binaryFileId)
        {
            throw new NotImplementedException();
        }

        public string CompressFiles(string[] filenames)
        {
            throw new NotImplementedException();
        }

        public void DecompressFiles(string archiveFile)
        {
            throw new NotImplementedException();
        }

        public string GetFilename(TransferFileInfo transferFileInfo)
        {
            throw new NotImplementedException();
        }

        public Guid DepotFile(string serverFileName, TransferFileInfo transferFileInfo)
        {
            throw new NotImplementedException();
        }

        public string GetPath(Guid binaryFileId)
        {
            throw new NotImplementedException();
        }

        public IList<string> GetPath(IList<Guid> binaryFileIds)
        {
            throw new NotImplementedException();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
