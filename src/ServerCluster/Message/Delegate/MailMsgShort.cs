/*
 * A serializable short e-mail record holding subject, body, sender and recipient, with an enum
 * that says whether the body is text or HTML.
 */
using System;

namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// A short e-mail for the e-mail gateway.
    /// </summary>
    [Serializable]
    public class MailMsgShort
    {
        public string Subject { get; set; }

        public string Body { get; set; }

        public string From { get; set; }

        public string To { get; set; }

        public EmailBodyType EmailBodyType { get; set; }
    }

    public enum EmailBodyType
    {
        Text = 0,
        /// <summary>
        /// Another name for Text; both equal 0.
        /// </summary>
        Plaintext = Text,
        Html = 1
    }
}
