/*
 * Wraps an IRipHandler and forwards each call to it unchanged, with no logging or error handling,
 * so remote callers reach the handler through a marshal-by-reference object.
 */
using System;
using log4net;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.Rip;

namespace PELDEBEX.ServerCluster.Application
{
    public class RipHandlerProxy : MarshalByRefObject, IRipHandler
    {
        private readonly IRipHandler m_ripHandler;

        public RipHandlerProxy(IRipHandler ripHandler)
        {
            m_ripHandler = ripHandler;
        }

        /// <summary>
        /// Null lease: the remoting runtime never expires this proxy while the host runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public LoadMatrix reportStatus()
        {
            return m_ripHandler.reportStatus();
        }

        public bool queryRequest(Guid guid, RequestType type, out string outputPath, out bool ifSuccessful)
        {
            return m_ripHandler.queryRequest(guid, type, out outputPath, out ifSuccessful);
        }

        public string beginRequest(string inputPath, RequestType type)
        {
            return m_ripHandler.beginRequest(inputPath, type);
        }

        public string getHandlerId()
        {
            return m_ripHandler.getHandlerId();
        }

        public void endRequest(Guid guid, RequestType type)
        {
            m_ripHandler.endRequest(guid, type);
        }
    }
}
