/*
 * Wraps IFileTransferServer calls in a retry loop: a failed call is logged and repeated until it
 * succeeds or the retry budget is spent, and the last failure reaches the caller.
 */
using System;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.BinaryFile.Delegate
{
    /// <summary>
    /// Calls the file transfer server, trying a failed call again up to the given number of times.
    /// </summary>
    public class FileServerDelegate
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        private readonly IFileTransferServer _fileTransferServer;
        private readonly int _retryCount;

        public FileServerDelegate(IFileTransferServer fileTransferServer, int retryCount)
        {
            _fileTransferServer = fileTransferServer ?? throw new ArgumentNullException(nameof(fileTransferServer));
            // A negative count becomes 0, which means one attempt and no retry.
            _retryCount = Math.Max(0, retryCount);
        }

        /// <summary>A copy of the stored file; its id.</summary>
        public Guid Duplicate(Guid binaryFileId)
        {
            return Call(() => _fileTransferServer.Duplicate(binaryFileId));
        }

        private T Call<T>(Func<T> call)
        {
            // With retryCount 2, the call runs up to three times. Failures on attempts 0 and 1 are
            // logged as 1 of 2 and 2 of 2; on attempt 2 the filter is false and the exception
            // propagates unwrapped.
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return call();
                }
                catch (Exception ex) when (attempt < _retryCount)
                {
                    Logger.LogWarning(ex, "File transfer call failed, trying again ({Attempt} of {Retries}).",
                        attempt + 1, _retryCount);
                }
            }
        }
    }
}
