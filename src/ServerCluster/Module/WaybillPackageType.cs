using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A package type of a waybill.</summary>
    [Serializable]
    public class WaybillPackageType : EntityBase
    {
        public string Name { get; set; }
    }
}
