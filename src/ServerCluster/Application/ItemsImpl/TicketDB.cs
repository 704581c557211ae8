/*
 * Ticket database application class; everything comes from EntityDB over the ticket service and
 * list view, except the default sort field for top-latest queries.
 */
using System.Runtime.Remoting; 
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Object; 
using PELDEBEX.ServerCluster.Entity; 
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application.ItemsImpl
{
    //Ticket数据库管理应用类
    public class TicketDB : EntityDB<Ticket, TicketListView, ITicketService>, ITicketDB
    {
        public TicketDB(ITicketService ticketService)
            : base(ticketService)
        {
        }

        /// <summary>
        /// The value is a string literal, so the compiler does not check it against Ticket's
        /// members.
        /// </summary>
        protected override string TopLatestDefaultSortField
        {
            get { return "AdditionTime"; }
        }
    }
}
