using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Scan
{
    /// <summary>A scanned or faxed page set sent from one contact to another.</summary>
    [Serializable]
    public class Scan : EntityBase
    {
        public Guid FromContactId { get; set; }
        public Guid ToContactId { get; set; }
        public DateTime Time { get; set; }
        public ScanType Type { get; set; }
        public bool IsRead { get; set; }

        /// <summary>The binary file holding the comment, or empty.</summary>
        public Guid CommentId { get; set; }
    }
}
