/*
 * Carries one shared-category notification as a serializable record: the category, its parent, the
 * kind of change and the ids of the users it is shared to. Each argument is stored as given, with
 * no null checks.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// Message record about a change of a shared category.
    /// </summary>
    [Serializable]
    public class CategoryClientRecord
    {
        public CategoryClientRecord(Category category, Category parent, CategoryMessageType messageType,
            IList<Guid> sharedToUsers)
        {
            Category = category;
            Parent = parent;
            MessageType = messageType;
            SharedToUsers = sharedToUsers;
        }

        public Category Category { get; }

        public Category Parent { get; }

        public CategoryMessageType MessageType { get; }

        public IList<Guid> SharedToUsers { get; }
    }

    public enum CategoryMessageType
    {
        /// <summary>
        /// None = 0 is the default; Moved is the only change named.
        /// </summary>
        None = 0,
        Moved
    }
}
