using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A status a waybill can have.</summary>
    [Serializable]
    public class WaybillStatus : EntityBase
    {
        public string Name { get; set; }
    }
}
