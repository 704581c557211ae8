using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The settings of notes, one record for the server.</summary>
    [Serializable]
    public class NoteSettings : EntityBase
    {
        public Guid DefaultNoteTypeId { get; set; }
    }
}
