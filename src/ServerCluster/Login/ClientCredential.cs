using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Login
{
    /// <summary>
    /// What a client logs in with: user name, password and named values (session id, client address, ...).
    /// </summary>
    [Serializable]
    public class ClientCredential
    {
        private readonly Dictionary<string, string> _credentials = new Dictionary<string, string>();

        public ClientCredential()
        {
        }

        public ClientCredential(string userName, string password)
        {
            UserName = userName;
            Password = password;
        }

        public string UserName { get; set; }

        public string Password { get; set; }

        public void AddCredential(string key, string value)
        {
            _credentials[key] = value;
        }

        /// <summary>The value of that name, or null.</summary>
        public string GetCredential(string key)
        {
            string value;
            return _credentials.TryGetValue(key, out value) ? value : null;
        }
    }
}
