/*
 * One reply to a ticket, linked by TicketId, with its text and time.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    [Serializable]
    public class TicketReply : EntityBase
    {
        public Guid TicketId { get; set; }
        public string Content { get; set; }
        public DateTime AdditionTime { get; set; }
    }
}
