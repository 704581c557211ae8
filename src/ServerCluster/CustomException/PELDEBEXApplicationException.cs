/*
 * Exception for application errors, offering the usual constructor set.
 */
using System;
using System.Runtime.Serialization;

namespace PELDEBEX.ServerCluster.CustomException
{
    /// <summary>
    /// An application error reported to the client with its message.
    /// </summary>
    [Serializable]
    public class PELDEBEXApplicationException : Exception
    {
        public PELDEBEXApplicationException()
        {
        }

        public PELDEBEXApplicationException(string message) : base(message)
        {
        }

        public PELDEBEXApplicationException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// The serialization constructor, which a [Serializable] exception needs to be rebuilt from
        /// serialized data.
        /// </summary>
        protected PELDEBEXApplicationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
