/*
 * Remotable CRUD service for opportunity properties, built directly on EntityDao instead of
 * BaseDB, so its writes open no transaction here and run no hooks. Each single-item call uses its
 * own access. The list overloads only loop over those calls, so no transaction spans a batch.
 * LoadAll returns the properties keyed by id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Opportunity;

namespace PELDEBEX.ServerCluster.Application
{
    public class OpportunityPropertyDB : MarshalByRefObject, Client.IOpportunityPropertyDB
    {
        public Guid Insert(OpportunityProperty opportunityProperty)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                return EntityDao<OpportunityProperty>.Insert(access, opportunityProperty);
            }
        }

        public void Update(OpportunityProperty opportunityProperty)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                EntityDao<OpportunityProperty>.Update(access, opportunityProperty);
            }
        }

        public void Delete(Guid propertyId)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                EntityDao<OpportunityProperty>.Delete(access, propertyId);
            }
        }

        public IDictionary<Guid, OpportunityProperty> LoadAll()
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                IList<OpportunityProperty> collection = EntityDao<OpportunityProperty>.LoadAll(access, 120);
                var dictionary = new Dictionary<Guid, OpportunityProperty>();

                // A null result from EntityDao gives an empty dictionary rather than null.
                if (collection == null) return dictionary;
                foreach (var item in collection)
                {
                    // When an Id occurs more than once, the first row loaded is kept and later
                    // ones are dropped.
                    if (!dictionary.ContainsKey(item.Id)) dictionary.Add(item.Id, item);
                }
                return dictionary;
            }
        }

        /// <summary>
        /// A null list does nothing. Each item goes through the single-item Insert with its own
        /// access, so an exception stops the loop after the earlier items have already been
        /// written. The generated ids are discarded.
        /// </summary>
        public void Insert(IList<OpportunityProperty> opportunityProperties)
        {
            if (opportunityProperties == null) return;

            foreach (var item in opportunityProperties)
            {
                Insert(item);
            }
        }

        /// <summary>
        /// Update and Delete batches follow the same pattern: return on null, then one access per
        /// item.
        /// </summary>
        public void Update(IList<OpportunityProperty> opportunityProperties)
        {
            if (opportunityProperties == null) return;

            foreach (var item in opportunityProperties)
            {
                Update(item);
            }
        }

        public void Delete(IList<Guid> propertyIds)
        {
            if (propertyIds == null) return;

            foreach (var id in propertyIds)
            {
                Delete(id);
            }
        }

        /// <summary>
        /// Pass-through to OpportunityPropertyOps.IsInUse on a fresh access.
        /// </summary>
        public bool IsInUse(Guid propertyId)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                return OpportunityPropertyOps.IsInUse(access, propertyId);
            }
        }

        public override Object InitializeLifetimeService()
        {
            return null;
        }
    }
}
