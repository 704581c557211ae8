using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a note and a contact.</summary>
    [Serializable]
    public class NoteToContact : EntityBase
    {
        public Guid NoteId { get; set; }
        public Guid ContactId { get; set; }
    }
}
