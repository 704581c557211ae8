using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>An e-mail of a user, sent or received.</summary>
    [Serializable]
    public class Email : EntityBase
    {
        /// <summary>The user whose mailbox holds the e-mail.</summary>
        public Guid UserId { get; set; }

        public ItemDirection Direction { get; set; }
        public DateTime SentOn { get; set; }
        public string Sender { get; set; }
        public string Recipients { get; set; }

        /// <summary>The e-mail this one replies to, or empty.</summary>
        public Guid ReplyToId { get; set; }

        /// <summary>The binary file holding the comment, or empty.</summary>
        public Guid CommentId { get; set; }
    }
}
