using System;

namespace PELDEBEX.ServerCluster.BinaryFile.Delegate
{
    /// <summary>
    /// The file a client is about to upload.
    /// </summary>
    [Serializable]
    public class TransferFileInfo
    {
        public string FileName { get; set; }

        public long FileSize { get; set; }
    }
}
