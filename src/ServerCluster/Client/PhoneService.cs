using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Phone call records, related to entities as phone-call items.</summary>
    public class PhoneService : EntityService<Phone, PhoneListView>, IPhoneService
    {
        protected override ItemType ItemType => ItemType.PhoneCall;
    }
}
