using System;

namespace PELDEBEX.ServerCluster.BinaryFile.Delegate
{
    /// <summary>
    /// Arguments of an upload that goes with a call.
    /// </summary>
    [Serializable]
    public class FileUploadArgs
    {
    }
}
