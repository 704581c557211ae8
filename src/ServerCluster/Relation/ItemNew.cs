/*
 * Concrete marker type that the marker queries load and store.
 */
using System;

namespace PELDEBEX.ServerCluster.Relation
{
    [Serializable]
    public class ItemNew : ItemNewBase
    {
    }
}
