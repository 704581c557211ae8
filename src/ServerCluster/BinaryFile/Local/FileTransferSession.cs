/*
 * Tracks one file transfer: AddTransferredBytes adds to a running total, the caller refreshes the
 * last-access time, and UpdateSpeed works out a speed from the bytes counted since its last
 * successful call.
 */
using System;

namespace PELDEBEX.ServerCluster.BinaryFile.Local
{
    /// <summary>
    /// An open upload or download: bytes moved, speed and last access.
    /// </summary>
    public class FileTransferSession
    {
        private DateTime _speedSince;
        private long _bytesSinceSpeed;

        public FileTransferSession(string fileId)
        {
            FileId = fileId;
            StartTime = DateTime.UtcNow;
            LastAccess = StartTime;
            _speedSince = StartTime;
        }

        public string FileId { get; }

        public DateTime StartTime { get; }

        public DateTime LastAccess { get; private set; }

        public long TransferredBytes { get; private set; }

        /// <summary>Bytes per second since the speed was last updated.</summary>
        public double BytesPerSecond { get; private set; }

        public void AddTransferredBytes(long bytes)
        {
            TransferredBytes += bytes;
            _bytesSinceSpeed += bytes;
        }

        public void UpdateSpeed()
        {
            DateTime now = DateTime.UtcNow;
            double seconds = (now - _speedSince).TotalSeconds;
            // If two calls land in the same clock tick, zero seconds pass. Returning here keeps
            // the old speed and the counted bytes for the next call instead of dividing by zero.
            if (seconds <= 0)
            {
                return;
            }

            // Example: 5,000,000 bytes over 2 seconds gives 2,500,000. The counter and the window
            // then restart from now.
            BytesPerSecond = _bytesSinceSpeed / seconds;
            _bytesSinceSpeed = 0;
            _speedSince = now;
        }

        public void UpdateLastAccess()
        {
            LastAccess = DateTime.UtcNow;
        }
    }
}
