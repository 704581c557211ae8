/*
 * Channel settings that always report the encrypted channel as enabled; assignments to the
 * property are discarded.
 */
using System.Runtime.Remoting.Lifetime;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Channel.Secure;

namespace PELDEBEX.ServerCluster.Application
{
    public class ApplicationChannelSettings : IChannelSettings
    {
        #region Constructors

        public ApplicationChannelSettings()
        {
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// The empty setter silently ignores any attempt to turn encryption off.
        /// </summary>
        public bool UseEncryptedChannel { get { return true; } set { } }

        #endregion Properties
    }
}
