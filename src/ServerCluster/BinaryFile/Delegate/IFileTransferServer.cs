/*
 * Remote contract for moving stored and temp files in chunks. An Open call returns a string
 * transfer id, which every later Write, Read, Seek or Close call for that file takes, and a Close
 * call ends the transfer.
 */
using System;
using System.Net;
using PELDEBEX.Utils.ObjectPool;

namespace PELDEBEX.ServerCluster.BinaryFile.Delegate
{
    /// <summary>
    /// Chunked upload and download of the stored files (remote contract of the file transfer).
    /// </summary>
    public interface IFileTransferServer
    {
        /// <summary>
        /// The offset is where the client starts writing; FileTransferServer always sets it to 0.
        /// </summary>
        string OpenWriteFile(TransferFileInfo transferFileInfo, out long offset);

        void WriteChunk(string fileId, DataObj buffer, long offset, int count);

        Guid CloseWriteFile(string fileId);

        string CloseWriteTempFile(string fileId);

        string CloseWriteSyncFile(string fileId);

        string OpenReadFile(Guid binaryFileId, out long fileSize, out string fileName);

        string OpenReadFile(Guid binaryFileId, IPAddress clientIP, out long fileSize, out string fileName);

        string OpenReadFile(string fileName, out long fileSize);

        string OpenReadFile(string fileName, IPAddress clientIPAddress, out long fileSize);

        /// <summary>
        /// isComplete tells the caller to stop reading; readBytes can be less than size at the end
        /// of the file.
        /// </summary>
        DataObj ReadChunk(string fileId, long offset, int size, out bool isComplete, out int readBytes);

        void SeekReadFile(string fileId, long offset);

        void CloseReadFile(string fileId, bool bDelete);

        Guid Duplicate(Guid binaryFileId);

        string CompressFiles(string[] filenames);

        void DecompressFiles(string archiveFile);
    }
}
