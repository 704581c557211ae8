using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a waybill and a contact.</summary>
    [Serializable]
    public class WaybillToContact : EntityBase
    {
        public Guid WaybillId { get; set; }
        public Guid ContactId { get; set; }
    }
}
