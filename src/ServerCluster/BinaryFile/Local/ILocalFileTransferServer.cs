using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;

namespace PELDEBEX.ServerCluster.BinaryFile.Local
{
    /// <summary>
    /// File transfer members used inside the server: depot paths of the stored files.
    /// </summary>
    public interface ILocalFileTransferServer
    {
        string GetFilename(TransferFileInfo transferFileInfo);

        Guid DepotFile(string serverFileName, TransferFileInfo transferFileInfo);

        string GetPath(Guid binaryFileId);

        IList<string> GetPath(IList<Guid> binaryFileIds);
    }
}
