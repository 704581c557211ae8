/*
 * A stored company with its owner and removed flag, plus a list view that copies only the id, name
 * and creation time for lists.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    [Serializable]
    public class Company : EntityBase
    {
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; }
        public Guid OwnerId { get; set; }
        /// <summary>
        /// Set in place of deleting the row; CompanyService drops companies with this flag from
        /// each read it overrides.
        /// </summary>
        public bool IsRemoved { get; set; }
    }

    [Serializable]
    public class CompanyListView
    {
        public CompanyListView()
        {
        }

        public CompanyListView(Company company)
        {
            Id = company.Id;
            Name = company.Name;
            CreatedOn = company.CreatedOn;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
