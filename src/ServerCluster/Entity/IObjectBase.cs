/*
 * Gives records a Guid identity: EntityBase implements IEntityBase, which adds nothing to
 * IObjectBase's Id.
 */
using System;

namespace PELDEBEX.ServerCluster.Entity
{
    public interface IObjectBase
    {
        Guid Id { get; set; }
    }

    public interface IEntityBase : IObjectBase
    {
    }

    [Serializable]
    public abstract class EntityBase : IEntityBase
    {
        public Guid Id { get; set; }
    }
}
