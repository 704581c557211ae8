/*
 * Waybill database application class; all behaviour comes from EntityDB over the waybill service
 * and list view, except the default sort field for top-latest queries.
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
    //Waybill数据库管理应用类
    public class WaybillDB : EntityDB<Waybill, WaybillListView, IWaybillService>, IWaybillDB
    {
        public WaybillDB(IWaybillService waybillService)
            : base(waybillService)
        {
        }

        /// <summary>
        /// A string literal, so the compiler does not check it against Waybill's members.
        /// </summary>
        protected override string TopLatestDefaultSortField
        {
            get { return "AdditionTime"; }
        }
    }
}
