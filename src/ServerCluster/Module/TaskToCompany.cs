using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a task and a company.</summary>
    [Serializable]
    public class TaskToCompany : EntityBase
    {
        public Guid TaskId { get; set; }
        public Guid CompanyId { get; set; }
    }
}
