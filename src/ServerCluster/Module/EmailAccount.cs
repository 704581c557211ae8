/*
 * A mail account reached over SMTP to send and IMAP to read, with a host, port and SSL switch for
 * each protocol plus the login name and password.
 */
using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>An e-mail (SMTP/IMAP) account of a user.</summary>
    [Serializable]
    public class EmailAccount : MailAccountBase
    {
        public string UserName { get; set; }
        public string Password { get; set; }
        public string SmtpServer { get; set; }
        public int SmtpPort { get; set; }
        public bool SmtpUseSsl { get; set; }
        public string ImapServer { get; set; }
        public int ImapPort { get; set; }
        public bool ImapUseSsl { get; set; }
    }
}
