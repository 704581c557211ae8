using System;
using PELDEBEX.ServerCluster.Core.Exceptions;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// Check whether a specific user has the rights to perform a specific action against the server.
    /// </summary>
    public class CheckRights
    {
        /// <summary>
        /// Produce the exception message for the privilege access
        /// </summary>
        /// <param name="userId">user ID</param>
        /// <param name="methodName">The method name.</param>
        /// <param name="className">The class name.</param>
        /// <returns>Exception message</returns>
        public static string GetAuthorizationExceptionMessage(Guid userId, string methodName, string className)
        {
            return string.Format("[AuthorizationException]Access denied. UserID, {0}, tried to access {1}() method, {2} class.",
                userId, methodName, className);
        }

        /// <summary>
        /// Produce the exception message for the privilege access
        /// </summary>
        /// <param name="userId">user ID</param>
        /// <param name="methodName">The method name</param>
        /// <param name="className">The class name</param>
        /// <returns>Exception message</returns>
        public static string GetTransactionExceptionMessage(Guid userId, string methodName, string className)
        {
            return string.Format("[TransactionException]Failed to start database transaction for method: {0}() in {1} class, UserID: {2}.",
                methodName, className, userId);
        }

        /// <summary>
        /// Get user ID from session ID
        /// </summary>
        /// <returns>User ID</returns>
        public static Guid GetUserIdFromSessionId(Access access, Guid sessionId)
        {
            Session.Session obj = PELDEBEX.ServerCluster.Session.SessionOps.ReadFromSessionId(access, sessionId);
            if (obj == null)
            {
                return Guid.Empty;
            }

            return obj.UserId;
        }
    }
}
