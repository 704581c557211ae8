/*
 * Sends one message per Send call over SMTP. The server, port, SSL switch, credentials and
 * fallback sender are read from appSettings once, in the constructor, into settable properties.
 * Send checks the message, builds a MailMessage from its recipients, subject, body and body type,
 * and disposes both the message and the client after each send.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Mail;
using PELDEBEX.ServerCluster.Message;
using PELDEBEX.ServerCluster.Message.Delegate;

namespace PELDEBEX.ServerCluster.Email.Gateway
{
    /// <summary>
    /// Sends the gateway's e-mails over SMTP to the server of the settings (appSettings SmtpHost, SmtpPort,
    /// SmtpEnableSsl, SmtpUser, SmtpPassword; SmtpFrom is the sender when a mail has none).
    /// </summary>
    public class SmtpEmailSending : IEmailSending
    {
        public SmtpEmailSending()
        {
            Host = Setting("SmtpHost", "127.0.0.1");
            // A missing or non-numeric SmtpPort falls back to 25; for example "587" gives 587 and
            // "abc" gives 25.
            Port = int.TryParse(Setting("SmtpPort", "25"), out int port) ? port : 25;
            // Only a value that parses as true turns SSL on; an unparsable value such as "yes"
            // leaves it off.
            EnableSsl = bool.TryParse(Setting("SmtpEnableSsl", "false"), out bool ssl) && ssl;
            UserName = Setting("SmtpUser", null);
            Password = Setting("SmtpPassword", null);
            DefaultFrom = Setting("SmtpFrom", "peldebex@localhost");
        }

        public string Host { get; set; }

        public int Port { get; set; }

        public bool EnableSsl { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public string DefaultFrom { get; set; }

        public void Send(MailMsgShort mail)
        {
            if (mail == null)
            {
                throw new ArgumentNullException(nameof(mail));
            }

            // This is rejected before any connection is opened; the subject only serves to name
            // the message in the error.
            if (string.IsNullOrWhiteSpace(mail.To))
            {
                throw new ArgumentException("The e-mail '" + mail.Subject + "' has no recipient.", nameof(mail));
            }

            // A blank or whitespace-only From leaves the sender to the SmtpFrom setting.
            string from = string.IsNullOrWhiteSpace(mail.From) ? DefaultFrom : mail.From;
            using (var message = new MailMessage())
            using (var client = new SmtpClient(Host, Port))
            {
                message.From = new MailAddress(from);
                foreach (string to in mail.To.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    message.To.Add(to.Trim());
                }

                message.Subject = mail.Subject ?? string.Empty;
                message.Body = mail.Body ?? string.Empty;
                message.IsBodyHtml = mail.EmailBodyType == EmailBodyType.Html;

                client.EnableSsl = EnableSsl;
                client.DeliveryMethod = SmtpDeliveryMethod.Network;
                // Without a user name the client sends no credentials.
                if (!string.IsNullOrEmpty(UserName))
                {
                    client.Credentials = new NetworkCredential(UserName, Password);
                }

                client.Send(message);
            }
        }

        private static string Setting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            // A setting that is whitespace only counts as unset and gets the default.
            return string.IsNullOrWhiteSpace(value) ? defaultValue : value;
        }
    }
}
