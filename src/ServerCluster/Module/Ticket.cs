/*
 * A ticket that points to its status and category by id. Its list view's constructor copies only
 * the id, subject and addition time, and leaves status and category out.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    [Serializable]
    public class Ticket : EntityBase
    {
        public Guid TicketStatusId { get; set; }
        public Guid TicketCategoryId { get; set; }
        public string Subject { get; set; }
        public DateTime AdditionTime { get; set; }
    }

    [Serializable]
    public class TicketListView
    {
        public TicketListView()
        {
        }

        public TicketListView(Ticket ticket)
        {
            Id = ticket.Id;
            Subject = ticket.Subject;
            AdditionTime = ticket.AdditionTime;
        }

        public Guid Id { get; set; }
        public string Subject { get; set; }
        public DateTime AdditionTime { get; set; }
    }
}
