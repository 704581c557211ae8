using System;
using System.Runtime.Remoting.Messaging;

namespace PELDEBEX.Library.ChannelLibrary
{
    /// <summary>
    /// The session of the remote call the current thread is processing (set by the secure channel sink).
    /// </summary>
    public class SessionContext
    {
        private const string CallContextKey = "PELDEBEX.SessionContext";

        private static readonly SessionContext NoSession = new SessionContext(Guid.Empty);

        public SessionContext(Guid sessionId)
        {
            SessionId = sessionId;
        }

        /// <summary>The session id of the call; <see cref="Guid.Empty"/> when the call has none.</summary>
        public Guid SessionId { get; }

        /// <summary>The context of the current call (never null: outside of a session its id is empty).</summary>
        public static SessionContext GetSessionContext()
        {
            return CallContext.GetData(CallContextKey) as SessionContext ?? NoSession;
        }

        /// <summary>Sets (null: clears) the context of the current call.</summary>
        public static void SetSessionContext(SessionContext context)
        {
            if (context == null)
            {
                CallContext.FreeNamedDataSlot(CallContextKey);
            }
            else
            {
                CallContext.SetData(CallContextKey, context);
            }
        }
    }
}
