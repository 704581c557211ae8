using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A type a note can have.</summary>
    [Serializable]
    public class NoteType : EntityBase
    {
        public string Name { get; set; }
    }
}
