/*
 * Holds one shared ExtensionDao for each kind of record that has custom fields: contacts,
 * projects, opportunities and tasks. Each instance is created once, when the static class is
 * initialised, and is reused by every caller.
 */
namespace PELDEBEX.ServerCluster.Extension
{
    /// <summary>The custom-field stores of the records that have custom fields.</summary>
    public static class ExtensionDaoFactory
    {
        public static ExtensionDao<ContactExtension> ContactExtensionDao { get; } = new ExtensionDao<ContactExtension>();
        public static ExtensionDao<ProjectExtension> ProjectExtensionDao { get; } = new ExtensionDao<ProjectExtension>();
        public static ExtensionDao<OpportunityExtension> OpportunityExtensionDao { get; } = new ExtensionDao<OpportunityExtension>();
        public static ExtensionDao<TaskExtension> TaskExtensionDao { get; } = new ExtensionDao<TaskExtension>();
    }
}
