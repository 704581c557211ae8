using System.Configuration;

namespace PELDEBEX.Utils.Common
{
    /// <summary>
    /// Names shared by the server parts: message queues, call-context keys, credential keys and user messages.
    /// Queue names can be set in App.config appSettings under the member's name.
    /// </summary>
    public class Constants
    {
        /// <summary>Call-context key of the calling client's IPAddress (set by the channel sink).</summary>
        public const string ClientIpAddress = "ClientIPAddress";

        /// <summary>Transport header / credential key of the session id.</summary>
        public const string SessionId = "SessionId";

        public const string CLIENTUSERID = "ClientUserId";
        public const string CLIENTAPPHOST = "ClientAppHost";
        public const string CLIENTRESOURCEHOST = "ClientResourceHost";

        /// <summary>Connection string name of the calendar data.</summary>
        public const string CalendarDBConnName = "PELDEBEX";

        public const string ErrorOfRetrievingData = "The data of the request could not be retrieved.";
        /// <summary>
        /// These texts end in ": " so that the user name can be appended. ContactSystemAdmin starts
        /// with ". " so that it can follow the name.
        /// </summary>
        public const string ErrorUserCannotBeFound = "The user cannot be found: ";
        public const string ErrorUserIsLockedOut = "The user is locked out: ";
        public const string ContactSystemAdmin = ". Please contact your system administrator.";

        /// <summary>
        /// These are read once, when the class is first used, and kept for the life of the process.
        /// </summary>
        public static readonly string ToEmailGatewayServerMsmqName = Setting(nameof(ToEmailGatewayServerMsmqName), @".\private$\PELDEBEX.EmailGateway");
        public static readonly string ToClientMsmqName = Setting(nameof(ToClientMsmqName), @".\private$\PELDEBEX.Client");
        public static readonly string ToMessageServerMsmqName = Setting(nameof(ToMessageServerMsmqName), @".\private$\PELDEBEX.MessageServer");

        protected Constants()
        {
        }

        private static string Setting(string key, string defaultValue)
        {
            try
            {
                string value = ConfigurationManager.AppSettings[key];
                // A missing key (null), an empty value and a blank value all count as unset and
                // give the default.
                return string.IsNullOrWhiteSpace(value) ? defaultValue : value;
            }
            catch (ConfigurationErrorsException)
            {
                return defaultValue;
            }
        }
    }
}
