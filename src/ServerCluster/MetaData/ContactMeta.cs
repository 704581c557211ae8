using System;

namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>The definition of a custom field of a contact.</summary>
    [Serializable]
    public class ContactMeta : EntityMeta
    {
    }
}
