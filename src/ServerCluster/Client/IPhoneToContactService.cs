namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Asked for by the start for ContactDB; the phone-to-contact links are item relations (ItemRelationOps).</summary>
    public interface IPhoneToContactService
    {
    }
}
