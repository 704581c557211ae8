using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Message.Delegate;

namespace PELDEBEX.ServerCluster.Core
{
    /// <summary>
    /// A message sent through the message queues: to the clients (a record of a message type, for some users
    /// or one session) or to the e-mail gateway (a mail).
    /// </summary>
    [Serializable]
    public class MessageEventArgs : EventArgs
    {
        public MessageEventArgs(MessageType messageType, object record)
        {
            MessageType = messageType;
            Record = record;
            ToUserIds = new List<Guid>();
            CreatedTime = DateTime.UtcNow;
        }

        public MessageEventArgs(MailMsgShort mail)
            : this(MessageType.Email, mail)
        {
        }

        public MessageType MessageType { get; set; }

        /// <summary>The content: a message record, or the <see cref="MailMsgShort"/> of an e-mail.</summary>
        public object Record { get; set; }

        /// <summary>The e-mail this message carries, if it is one.</summary>
        public MailMsgShort Mail => Record as MailMsgShort;

        /// <summary>The users whose sessions get the message.</summary>
        public IList<Guid> ToUserIds { get; set; }

        /// <summary>The one session that gets the message (empty: the sessions of <see cref="ToUserIds"/>).</summary>
        public Guid SessionId { get; set; }

        public DateTime CreatedTime { get; set; }
    }
}
