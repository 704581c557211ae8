using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A discount offered on waybills.</summary>
    [Serializable]
    public class WaybillDiscount : EntityBase
    {
        public string Name { get; set; }
    }
}
