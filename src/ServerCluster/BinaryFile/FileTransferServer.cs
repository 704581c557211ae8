using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.BinaryFile.Local;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.Utils.ObjectPool;

namespace PELDEBEX.ServerCluster.BinaryFile
{
    /// <summary>
    /// Stores and serves the files of the server in chunks. A stored file (BinaryFile) is one file named by its id
    /// in the depot folder (setting FileDepotPath); uploads, archives and other server files are kept by name in its
    /// "temp" sub-folder.
    /// </summary>
    public class FileTransferServer : MarshalByRefObject, IFileTransferServer, ILocalFileTransferServer
    {
        private static readonly string DepotPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,
            ConfigurationManager.AppSettings["FileDepotPath"] ?? "depot");

        private static readonly string TempPath = Directory.CreateDirectory(Path.Combine(DepotPath, "temp")).FullName;

        private readonly ConcurrentDictionary<string, TransferFileInfo> _writes = new ConcurrentDictionary<string, TransferFileInfo>();
        private readonly ConcurrentDictionary<string, FileStream> _reads = new ConcurrentDictionary<string, FileStream>();

        /// <summary>Starts an upload into a new temp file; its name is the id of the upload.</summary>
        public string OpenWriteFile(TransferFileInfo transferFileInfo, out long offset)
        {
            string fileId = Path.GetFileName(GetFilename(transferFileInfo));
            File.Create(TempFile(fileId)).Dispose();
            _writes[fileId] = transferFileInfo;
            offset = 0;
            return fileId;
        }

        public void WriteChunk(string fileId, DataObj buffer, long offset, int count)
        {
            Open(_writes, fileId);
            using (var stream = new FileStream(TempFile(fileId), FileMode.Open, FileAccess.Write, FileShare.ReadWrite))
            {
                stream.Position = offset;
                stream.Write(buffer.Data, 0, count);
            }
        }

        /// <summary>Ends the upload and stores the file; returns its BinaryFile id.</summary>
        public Guid CloseWriteFile(string fileId)
        {
            return DepotFile(fileId, EndWrite(fileId));
        }

        /// <summary>Ends the upload and keeps the file as a temp file; returns its name.</summary>
        public string CloseWriteTempFile(string fileId)
        {
            EndWrite(fileId);
            return fileId;
        }

        public string CloseWriteSyncFile(string fileId)
        {
            return CloseWriteTempFile(fileId);
        }

        public string OpenReadFile(Guid binaryFileId, out long fileSize, out string fileName)
        {
            using (Access access = Access.NewAccess())
            {
                fileName = Stored(access, binaryFileId).FileName;
            }
            return OpenRead(GetPath(binaryFileId), out fileSize);
        }

        public string OpenReadFile(Guid binaryFileId, IPAddress clientIP, out long fileSize, out string fileName)
        {
            return OpenReadFile(binaryFileId, out fileSize, out fileName);
        }

        /// <summary>Starts the download of a temp file.</summary>
        public string OpenReadFile(string fileName, out long fileSize)
        {
            return OpenRead(TempFile(fileName), out fileSize);
        }

        public string OpenReadFile(string fileName, IPAddress clientIPAddress, out long fileSize)
        {
            return OpenReadFile(fileName, out fileSize);
        }

        /// <summary>Reads up to <paramref name="size"/> bytes at the offset; complete when the end of the file is reached.</summary>
        public DataObj ReadChunk(string fileId, long offset, int size, out bool isComplete, out int readBytes)
        {
            FileStream stream = Open(_reads, fileId);
            lock (stream)
            {
                stream.Position = offset;
                var data = new byte[size];
                readBytes = stream.Read(data, 0, size);
                isComplete = stream.Position >= stream.Length;
                return new DataObj(data, readBytes);
            }
        }

        public void SeekReadFile(string fileId, long offset)
        {
            FileStream stream = Open(_reads, fileId);
            lock (stream)
            {
                stream.Position = offset;
            }
        }

        /// <summary>Ends the download; a temp file is deleted when asked.</summary>
        public void CloseReadFile(string fileId, bool bDelete)
        {
            if (_reads.TryRemove(fileId, out FileStream stream))
            {
                stream.Dispose();
                if (bDelete && Path.GetDirectoryName(stream.Name) == TempPath)
                {
                    File.Delete(stream.Name);
                }
            }
        }

        /// <summary>Stores a copy of the stored file; returns the id of the copy.</summary>
        public Guid Duplicate(Guid binaryFileId)
        {
            using (Access access = Access.NewAccess())
            {
                BinaryFile copy = Stored(access, binaryFileId);
                copy.Id = Guid.NewGuid();
                File.Copy(GetPath(binaryFileId), GetPath(copy.Id));
                return EntityDao<BinaryFile>.Insert(access, copy);
            }
        }

        /// <summary>Packs the temp files into a new zip temp file; returns its name.</summary>
        public string CompressFiles(string[] filenames)
        {
            string archive = GetFilename(new TransferFileInfo { FileName = "archive.zip" });
            using (var zip = new ZipArchive(File.Create(archive), ZipArchiveMode.Create))
            {
                foreach (string filename in filenames)
                {
                    using (Stream entry = zip.CreateEntry(Path.GetFileName(filename)).Open())
                    using (FileStream file = File.OpenRead(TempFile(filename)))
                    {
                        file.CopyTo(entry);
                    }
                }
            }
            return Path.GetFileName(archive);
        }

        /// <summary>Unpacks the zip temp file into temp files named as its entries.</summary>
        public void DecompressFiles(string archiveFile)
        {
            using (var zip = new ZipArchive(File.OpenRead(TempFile(archiveFile)), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.Name.Length > 0))
                {
                    using (Stream source = entry.Open())
                    using (FileStream file = File.Create(TempFile(entry.Name)))
                    {
                        source.CopyTo(file);
                    }
                }
            }
        }

        /// <summary>The path of a new temp file (with the extension of the given file name).</summary>
        public string GetFilename(TransferFileInfo transferFileInfo)
        {
            return Path.Combine(TempPath, Guid.NewGuid().ToString("N") + Path.GetExtension(transferFileInfo?.FileName ?? string.Empty));
        }

        /// <summary>Moves the temp file into the depot as a stored file; returns its BinaryFile id.</summary>
        public Guid DepotFile(string serverFileName, TransferFileInfo transferFileInfo)
        {
            var binaryFile = new BinaryFile { Id = Guid.NewGuid(), FileName = Path.GetFileName(transferFileInfo?.FileName) };
            File.Move(TempFile(serverFileName), GetPath(binaryFile.Id));
            binaryFile.FileSize = new FileInfo(GetPath(binaryFile.Id)).Length;
            using (Access access = Access.NewAccess())
            {
                return EntityDao<BinaryFile>.Insert(access, binaryFile);
            }
        }

        public string GetPath(Guid binaryFileId)
        {
            return Path.Combine(DepotPath, binaryFileId.ToString("N"));
        }

        public IList<string> GetPath(IList<Guid> binaryFileIds)
        {
            return binaryFileIds.Select(GetPath).ToList();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        private static string TempFile(string name)
        {
            return Path.Combine(TempPath, Path.GetFileName(name));
        }

        private static BinaryFile Stored(Access access, Guid binaryFileId)
        {
            return EntityDao<BinaryFile>.Read(access, binaryFileId) ?? throw new FileNotFoundException("No file is stored with the id " + binaryFileId + ".");
        }

        private static T Open<T>(ConcurrentDictionary<string, T> transfers, string fileId)
        {
            return transfers.TryGetValue(fileId ?? string.Empty, out T transfer)
                ? transfer
                : throw new InvalidOperationException("No file transfer is open with the id " + fileId + ".");
        }

        private TransferFileInfo EndWrite(string fileId)
        {
            TransferFileInfo info = Open(_writes, fileId);
            _writes.TryRemove(fileId, out _);
            return info;
        }

        private string OpenRead(string path, out long fileSize)
        {
            var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
            fileSize = stream.Length;
            string fileId = Guid.NewGuid().ToString("N");
            _reads[fileId] = stream;
            return fileId;
        }
    }
}
