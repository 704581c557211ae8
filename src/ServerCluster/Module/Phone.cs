/*
 * Defines a stored phone call record and a list view that keeps only its id, name and number,
 * built either empty or copied from a record.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A phone call record.</summary>
    [Serializable]
    public class Phone : EntityBase
    {
        public Guid PhoneStageId { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
        public Guid OwnerId { get; set; }
    }

    [Serializable]
    public class PhoneListView
    {
        public PhoneListView()
        {
        }

        /// <summary>
        /// The phone must not be null; its stage and owner are not carried into the view.
        /// </summary>
        public PhoneListView(Phone phone)
        {
            Id = phone.Id;
            Name = phone.Name;
            Number = phone.Number;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Number { get; set; }
    }
}
