namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>The entity relation service under its relation name; see <see cref="Client.IEntityRelationService"/>.</summary>
    public interface IEntityRelationService : Client.IEntityRelationService
    {
    }
}
