using System;
using System.Runtime.Serialization;

namespace PELDEBEX.ServerCluster.Core.Exceptions
{
    /// <summary>
    /// A user called a method it has no rights to (message from CheckRights.GetAuthorizationExceptionMessage).
    /// </summary>
    [Serializable]
    public class AuthorizationException : Exception
    {
        public AuthorizationException(string message) : base(message)
        {
        }

        protected AuthorizationException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
