using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A service type of a waybill.</summary>
    [Serializable]
    public class WaybillServiceType : EntityBase
    {
        public string Name { get; set; }
    }
}
