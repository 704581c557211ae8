/*
 * Exposes ticket replies through ObjectDB bound to ITicketReplyService; it adds no members beyond
 * the constructor, so every operation is the base class's.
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
    //TicketReply数据库管理应用类
    public class TicketReplyDB : ObjectDB<TicketReply, ITicketReplyService>, ITicketReplyDB
    {
        /// <summary>
        /// The service goes straight to ObjectDB, which holds it for every later call.
        /// </summary>
        public TicketReplyDB(ITicketReplyService ticketReplyService)
            : base(ticketReplyService)
        {
        }
    }
}
