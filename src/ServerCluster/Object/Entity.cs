/*
 * Entity kinds, and a reference to a stored record that is compared by kind and id.
 */
using System;

namespace PELDEBEX.ServerCluster.Object
{
    public enum EntityType
    {
        None = 0,
        Contact = 1,
        Company = 2,
        /// <summary>
        /// An alias with Company's value 2, so either name gives the same member.
        /// </summary>
        Organization = Company,
        Project = 3,
        Opportunity = 4,
        Category = 5
    }

    /// <summary>A reference to a stored record: its kind and id.</summary>
    [Serializable]
    public class Entity
    {
        public Entity()
        {
        }

        public Entity(EntityType type, Guid id)
        {
            Type = type;
            Id = id;
        }

        public EntityType Type { get; set; }
        public Guid Id { get; set; }

        public override bool Equals(object obj)
        {
            // Both type and id must match, so a contact and a company with the same Guid stay
            // distinct. EntityService's Distinct and Contains calls depend on this.
            return obj is Entity other && other.Type == Type && other.Id == Id;
        }

        public override int GetHashCode()
        {
            // XOR of the id's hash and the type number; equal entities always get equal hashes.
            return Id.GetHashCode() ^ (int)Type;
        }
    }
}
