/*
 * Service contract for contact field metadata, adding no members to the generic one.
 */
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.MetaData
{
    public interface IContactMetaService : IMetaService<ContactMeta>
    {
    }
}
