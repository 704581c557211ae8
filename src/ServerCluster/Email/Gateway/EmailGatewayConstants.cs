using System.Configuration;

namespace PELDEBEX.ServerCluster.Email.Gateway
{
    /// <summary>
    /// Settings of the e-mail gateway (App.config appSettings under the member's name).
    /// </summary>
    public static class EmailGatewayConstants
    {
        /// <summary>The address the gateway sends bulk e-mails from (empty when not set).</summary>
        public static readonly string BulkEmailAddress = ConfigurationManager.AppSettings["BulkEmailAddress"] ?? string.Empty;
    }
}
