/*
 * Exposes an audio-visual server to remote clients by forwarding each call of the client-facing
 * interface to an AudioVisual.IAVServer passed in at construction. No call adds logic of its own:
 * arguments and results pass straight through, and exceptions reach the caller unchanged. The
 * proxy derives from MarshalByRefObject, so clients call it by reference through .NET Remoting.
 * Its lease never expires.
 */
using System;
using log4net;
using PELDEBEX.ServerCluster.AudioVisual;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.Library.ActiveDirectory;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Application
{
    public class AVServerProxy : MarshalByRefObject, Client.IAVServer
    {
        #region Fields
        /// <summary>
        /// One logger is shared by every instance and is keyed to this type.
        /// </summary>
        private static readonly ILog m_logger = LogManager
                                                               .GetLogger(typeof (AVServerProxy));

        /// <summary>
        /// Assigned only in the constructor. Every forwarding method uses it without a null check.
        /// </summary>
        private readonly AudioVisual.IAVServer m_proxyObj;
        #endregion

        #region Constructors
        public AVServerProxy(AudioVisual.IAVServer avServer)
        {
            // Any exception raised here is logged and swallowed, so the proxy is still constructed
            // and the caller gets no error.
            try
            {
                m_proxyObj = avServer;
                m_logger.Info("AudioVisualServer created.");
            }
            catch (Exception ex)
            {
                String errMsg = "Error occurred when connecting AVServerProxy [" + ex
                                .Message + "]";
                m_logger.Error(errMsg, ex);
            }
        }
        #endregion

        /// <summary>
        /// A null lease tells .NET Remoting to keep this object alive for as long as its host
        /// application domain runs, instead of collecting it after the default idle timeout.
        /// </summary>
        public override Object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// update recording rules 
        /// </summary>
        public void updateRecordingRules()
        {
            m_proxyObj.updateRecordingRules();
        }

        /// <summary>
        /// update dialing rules
        /// </summary>
        public void updateDialingRules()
        {
            m_proxyObj.updateDialingRules();
        }

        /// <summary>
        /// force a recording
        /// </summary>
        public void ForceRecording(RecordingRequest request)
        {
            // The client-side ForceRecording maps onto the lower-case forceRecording of the
            // wrapped server. The other methods are mapped the same way.
            m_proxyObj.forceRecording(request);
        }

        /// <summary>
        /// update extensions
        /// </summary>
        /// <param name="extension">user extension</param>
        /// <param name="action">add||del||change</param>
        public void UpdateExtensions( UserExtension extension, AudioVisualAction action)
        {
            m_proxyObj.updateExtensions(extension, action);
        }

        /// <summary>
        /// get Ad users
        /// </summary>
        /// <returns></returns>
        public ADUser[] GetADUsers(bool ifSipEnabled)
        {
            // The flag is passed through unchanged. The wrapped server decides what it filters on.
            return m_proxyObj.getADUsers(ifSipEnabled);
        }
    }
}
