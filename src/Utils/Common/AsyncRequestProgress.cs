using System;

namespace PELDEBEX.Utils.Common
{
    public enum AsyncRequestStatus
    {
        Running = 0,
        Completed,
        Canceled,
        Faulted
    }

    /// <summary>
    /// The state of an asynchronous request: what the work reported last (percent, message) and how it stands.
    /// </summary>
    [Serializable]
    public class AsyncRequestProgress
    {
        public AsyncRequestProgress()
        {
            Time = DateTime.UtcNow;
        }

        public AsyncRequestProgress(int percent, string message) : this()
        {
            Percent = percent;
            Message = message;
        }

        /// <summary>Sequence number of this entry in a progress list (sync progress).</summary>
        public long Id { get; set; }

        public Guid RequestId { get; set; }

        public AsyncRequestStatus Status { get; set; }

        /// <summary>0 to 100.</summary>
        public int Percent { get; set; }

        public string Message { get; set; }

        /// <summary>The error message when <see cref="Status"/> is Faulted.</summary>
        public string Error { get; set; }

        public DateTime Time { get; set; }

        public bool IsCompleted => Status != AsyncRequestStatus.Running;

        public AsyncRequestProgress Clone()
        {
            return (AsyncRequestProgress)MemberwiseClone();
        }
    }
}
