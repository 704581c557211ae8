/*
 * Gives saved searches the standard entity operations from the base class, adding only a
 * creation-date default sort for latest-items queries.
 */
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Application
{
    public class SavedSearchDB : EntityDB<SavedSearch,  SavedSearchListView, ISavedSearchService>, ISavedSearchDB
    {
        public SavedSearchDB(ISavedSearchService savedSearchService) : base(savedSearchService)
        {
        }

        protected override string TopLatestDefaultSortField => DateCreatedField;
    }
}
