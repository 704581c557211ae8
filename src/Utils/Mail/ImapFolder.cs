using System;

namespace PELDEBEX.Utils.Mail
{
    /// <summary>An IMAP folder chosen for receiving.</summary>
    [Serializable]
    public class ImapFolder
    {
        /// <summary>The full name of the folder on the server (e.g. INBOX, Archive/2024).</summary>
        public string Name { get; set; }
    }
}
