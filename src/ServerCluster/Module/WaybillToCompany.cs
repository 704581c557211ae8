using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a waybill and a company.</summary>
    [Serializable]
    public class WaybillToCompany : EntityBase
    {
        public Guid WaybillId { get; set; }
        public Guid CompanyId { get; set; }
    }
}
