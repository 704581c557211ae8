/*
 * Metadata service for contact custom fields, with all of its behaviour inherited from the generic
 * base.
 */
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.MetaData
{
    public class ContactMetaService : MetaService<ContactMeta>, IContactMetaService
    {
    }
}
