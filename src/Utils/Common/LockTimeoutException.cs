using System;
using System.Runtime.Serialization;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Thrown by <see cref="TimedLock"/> when the lock cannot be taken in time.
    /// </summary>
    [Serializable]
    public class LockTimeoutException : Exception
    {
        public LockTimeoutException(string message) : base(message)
        {
        }

        protected LockTimeoutException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
