/*
 * An opportunity as stored, with its amount, dates, assignees, projects and contacts, and a
 * slimmer list view built from it. The view copies a few scalar fields and none of the
 * collections.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    [Serializable]
    public class Opportunity : EntityBase
    {
        public Guid OpportunityStageId { get; set; }
        public Guid OpportunityTypeId { get; set; }
        public string Name { get; set; }
        public Guid OwnerId { get; set; }
        public DateTime? FollowUpDate { get; set; }

        /// <summary>The date the opportunity closes (is won or lost) by.</summary>
        public DateTime? ExpiryDate { get; set; }

        /// <summary>The value of the sale.</summary>
        public decimal Amount { get; set; }

        public DateTime AdditionTime { get; set; }
        public DateTime ModifiedOn { get; set; }

        /// <summary>
        /// Starts as an empty list, like Projects and Contacts, so a new opportunity has no null
        /// collections until a setter assigns one.
        /// </summary>
        public IList<OpportunityAssignee> Assignees { get; set; } = new List<OpportunityAssignee>();
        public OpportunityReminder EmailReminder { get; set; }

        /// <summary>The projects the opportunity belongs to.</summary>
        public IList<Object.Entity> Projects { get; set; } = new List<Object.Entity>();

        /// <summary>The contacts of the opportunity.</summary>
        public IList<Object.Entity> Contacts { get; set; } = new List<Object.Entity>();
    }

    /// <summary>
    /// Has values only when built from an opportunity; the empty constructor leaves the id empty
    /// and the name null.
    /// </summary>
    [Serializable]
    public class OpportunityListView
    {
        public OpportunityListView()
        {
        }

        /// <summary>
        /// Copies only the id, name, owner and dates. Amount, stage, type, modification time and
        /// the lists stay out of the view, and a null opportunity throws.
        /// </summary>
        public OpportunityListView(Opportunity opportunity)
        {
            Id = opportunity.Id;
            Name = opportunity.Name;
            OwnerId = opportunity.OwnerId;
            FollowUpDate = opportunity.FollowUpDate;
            ExpiryDate = opportunity.ExpiryDate;
            AdditionTime = opportunity.AdditionTime;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public Guid OwnerId { get; set; }
        public DateTime? FollowUpDate { get; set; }
        public DateTime? ExpiryDate { get; set; }
        public DateTime AdditionTime { get; set; }
    }
}
