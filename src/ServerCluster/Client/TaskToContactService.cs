/*
 * Exposes task-to-contact links by mapping each relation row, with the contact on the left and the
 * task on the right, to a TaskToContact.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public class TaskToContactService : ItemLinkService<TaskToContact>, ITaskToContactService
    {
        public TaskToContactService()
            : base(EntityType.Contact, ItemType.Task, r => new TaskToContact { TaskId = r.RightId, ContactId = r.LeftId })
        {
        }
    }
}
