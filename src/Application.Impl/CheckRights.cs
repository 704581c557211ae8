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
            // The argument order differs from the format order: the method name comes first, then
            // class, then user.
            return string.Format("[TransactionException]Failed to start database transaction for method: {0}() in {1} class, UserID: {2}.",
                methodName, className, userId);
        }

        /// <summary>
        /// Produce the exception message for a failed transaction of a method known by its number.
        /// </summary>
        public static string GetTransactionExceptionMessage(Guid userId, int methodId, string className)
        {
            string methodName;
            // Unknown method numbers appear as "#" plus the number, e.g. 12345 gives "#12345".
            if (!MethodNames.TryGetValue(methodId, out methodName))
            {
                methodName = "#" + methodId;
            }

            return GetTransactionExceptionMessage(userId, methodName, className);
        }

        /// <summary>
        /// Produce the exception message for a transaction that failed with the given exception.
        /// </summary>
        public static string GetTransactionExceptionMessage(Guid userId, Exception exception, string className)
        {
            // A null exception is reported as "unknown error".
            return string.Format("[TransactionException]Database transaction failed in {0} class, UserID: {1}: {2}",
                className, userId, exception == null ? "unknown error" : exception.Message);
        }

        /// <summary>
        /// Lookup from method number to method name, used only for the transaction message.
        /// </summary>
        private static readonly System.Collections.Generic.Dictionary<int, string> MethodNames =
            new System.Collections.Generic.Dictionary<int, string>
            {
                { 46775, "Insert" },
                { 46791, "MoveSpecial" },
                { 46809, "CheckOut" },
                { 46829, "Rename" },
                { 46845, "Delete" },
                { 46871, "CheckIn" },
                { 46891, "UndoCheckOut" },
                { 46909, "Update" }
            };

        /// <summary>
        /// Get user ID from session ID
        /// </summary>
        /// <returns>User ID</returns>
        public static Guid GetUserIdFromSessionId(Access access, Guid sessionId)
        {
            Session.Session obj = PELDEBEX.ServerCluster.Session.SessionOps.ReadFromSessionId(access, sessionId);
            // An unknown session yields Guid.Empty, so callers must treat Guid.Empty as no user.
            if (obj == null)
            {
                return Guid.Empty;
            }

            return obj.UserId;
        }
    }
}
