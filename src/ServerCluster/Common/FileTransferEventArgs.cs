using System;

namespace PELDEBEX.ServerCluster.Common
{
    /// <summary>
    /// Progress of a file transfer.
    /// </summary>
    [Serializable]
    public class FileTransferEventArgs : EventArgs
    {
    }
}
