/*
 * Holds a postal address of an entity and renders it on one line by joining its non-blank parts.
 */
using System;
using System.Linq;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>A postal address of a contact or company.</summary>
    [Serializable]
    public class PostAddress : EntityBase
    {
        public string Label { get; set; }
        public string Street1 { get; set; }
        public string Street2 { get; set; }
        public string Street3 { get; set; }
        public string Street4 { get; set; }
        public string City { get; set; }
        public string Region { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public bool IsDefault { get; set; }
        public EntityType EntityType { get; set; }
        public Guid EntityId { get; set; }

        /// <summary>The address on one line.</summary>
        public string FullAddress
        {
            get
            {
                // Skips null and blank parts and leaves out Label. With Street1 "1 Main St", City
                // "Springfield", Zip "12345" and the rest blank, it gives "1 Main St, Springfield,
                // 12345". When every part is blank, it gives an empty string.
                return string.Join(", ", new[] { Street1, Street2, Street3, Street4, City, Region, Zip, Country }
                    .Where(s => !string.IsNullOrWhiteSpace(s)));
            }
        }
    }
}
