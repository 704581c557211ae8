using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Login
{
    /// <summary>
    /// What a client gets back from its log-in: the profile values (user id, resource host, ...) or a message.
    /// </summary>
    [Serializable]
    public class ClientContext
    {
        private readonly Dictionary<string, string> _profile = new Dictionary<string, string>();

        public string Message { get; set; }

        public void AddProfile(string key, string value)
        {
            _profile[key] = value;
        }

        /// <summary>The value of that name, or null.</summary>
        public string GetProfile(string key)
        {
            string value;
            return _profile.TryGetValue(key, out value) ? value : null;
        }
    }
}
