using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a note and a company.</summary>
    [Serializable]
    public class NoteToCompany : EntityBase
    {
        public Guid NoteId { get; set; }
        public Guid CompanyId { get; set; }
    }
}
