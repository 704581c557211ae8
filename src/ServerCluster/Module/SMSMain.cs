/*
 * An SMS thread record with one phone number, its owner and the linked contact or company, plus a
 * list-view projection. The view copies the id, creation date, number and the stored entity name,
 * so a list row shows a name without loading the entity.
 */
using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>An SMS thread with one phone number, linked to the contact or company that has it.</summary>
    [Serializable]
    public class SMSMain : EntityBase
    {
        public DateTime DateCreated { get; set; }
        public Guid OwnerId { get; set; }
        public string PhoneNumber { get; set; }
        public EntityType EntityType { get; set; }
        public Guid EntityId { get; set; }
        public string EntityName { get; set; }
    }

    [Serializable]
    public class SMSMainListView
    {
        public SMSMainListView()
        {
        }

        /// <summary>
        /// Owner, entity type and entity id are not copied into the row.
        /// </summary>
        public SMSMainListView(SMSMain smsMain)
        {
            Id = smsMain.Id;
            DateCreated = smsMain.DateCreated;
            PhoneNumber = smsMain.PhoneNumber;
            EntityName = smsMain.EntityName;
        }

        public Guid Id { get; set; }
        public DateTime DateCreated { get; set; }
        public string PhoneNumber { get; set; }
        public string EntityName { get; set; }
    }
}
