using System;
using System.Runtime.Serialization;

namespace PELDEBEX.ServerCluster.CustomException
{
    /// <summary>
    /// A database transaction of a remote call failed; the message names the user, method and class.
    /// </summary>
    [Serializable]
    public class TransactionException : Exception
    {
        public TransactionException()
        {
        }

        public TransactionException(string message) : base(message)
        {
        }

        public TransactionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        protected TransactionException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
