using System;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A folder of documents of an entity.</summary>
    [Serializable]
    public class Folder : FolderShort
    {
        public EntityType OwnerType { get; set; }
        public Guid OwnerId { get; set; }
    }
}
