/*
 * Reads and writes projects together with their participant rows, each row tying one user to a
 * project. Writes go through InTransaction, which runs the work on one access between begin and
 * commit, so a step that throws never reaches the commit. Participants are either replaced as a
 * whole by Update or changed per user through Add and Remove, and Save can queue mail to
 * participants afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Email.Gateway;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.SecureChannel;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>Projects with their participants (the users a project is shared to).</summary>
    public class ProjectService : EntityService<Project, ProjectShort>, IProjectService
    {
        /// <summary>
        /// Hides the base Get, so a caller typed as the base service gets a plain project instead;
        /// returns null when no project row exists, otherwise the project and its participants read
        /// on one access.
        /// </summary>
        public new ProjectLong Get(Guid projectId)
        {
            using (var access = Access.NewAccess())
            {
                var project = EntityDao<Project>.Read(access, projectId);
                return project == null
                    ? null
                    : new ProjectLong { Project = project, Participants = ProjectParticipantOps.ReadProjectParticipants(access, projectId) };
            }
        }

        /// <summary>Stores a project with its participants; tells them by e-mail when asked and the server is set to.</summary>
        public ProjectLong Save(ProjectLong projectLong, bool sendNotifyEmail, bool isSync)
        {
            // An unset creation time is stamped with the local time now; a set one is kept, so
            // saving the project again does not move it.
            if (projectLong.Project.CreatedOn == default(DateTime))
            {
                projectLong.Project.CreatedOn = DateTime.Now;
            }
            Update(projectLong);
            // Mail goes out only when both the caller's flag and the server setting are on, and
            // only after Update has returned without throwing.
            if (sendNotifyEmail && Application.Constants.SendNotifyEmail)
            {
                Notify(projectLong);
            }
            return projectLong;
        }

        public void Update(ProjectLong projectLong)
        {
            InTransaction(access =>
            {
                EntityDao<Project>.Save(access, projectLong.Project);
                // All participant rows of the project are deleted before the given ones are
                // inserted, so the list is the complete new set and an empty list leaves the
                // project with none.
                EntityDao<ProjectParticipant>.DeleteWhere(access, "ProjectId = @projectId", new Parameters { { "@projectId", projectLong.Project.Id } });
                foreach (var participant in projectLong.Participants)
                {
                    Add(access, projectLong.Project.Id, participant);
                }
            });
        }

        public override void Delete(Guid id)
        {
            // The base delete runs in its own transaction; the participant rows are then deleted
            // in a second, separate one.
            base.Delete(id);
            InTransaction(access => EntityDao<ProjectParticipant>.DeleteWhere(access, "ProjectId = @projectId", new Parameters { { "@projectId", id } }));
        }

        public void SetDisable(IList<Guid> projectIds, bool disabled)
        {
            InTransaction(access =>
            {
                // Only ids that match a stored project are touched; unknown ids are ignored.
                foreach (var project in EntityDao<Project>.LoadWhere(access, "Id = ANY(@ids)", new Parameters { { "@ids", projectIds.ToArray() } }))
                {
                    project.IsDisabled = disabled;
                    EntityDao<Project>.Update(access, project);
                }
            });
        }

        public void MoveParticipants(Project sourceProject, Project destProject, List<ProjectParticipant> projectParticipants)
        {
            InTransaction(access => projectParticipants.ForEach(p =>
            {
                // Remove matches by user, so every row that user holds on the source project is
                // deleted.
                Remove(access, sourceProject.Id, p);
                Add(access, destProject.Id, p);
            }));
        }

        public void InsertParticipants(Project project, List<ProjectParticipant> projectParticipants)
        {
            InTransaction(access => projectParticipants.ForEach(p => Add(access, project.Id, p)));
        }

        public void RemoveParticipants(Project project, List<ProjectParticipant> projectParticipants)
        {
            InTransaction(access => projectParticipants.ForEach(p => Remove(access, project.Id, p)));
        }

        /// <summary>Hands the project over from one participant to another.</summary>
        public void MoveProject(Project project, ProjectParticipant oldProjectParticipant, ProjectParticipant newProjectParticipant)
        {
            InTransaction(access =>
            {
                Remove(access, project.Id, oldProjectParticipant);
                Add(access, project.Id, newProjectParticipant);
            });
        }

        /// <summary>Turns a contact linked to the project (the old relation) into a participant.</summary>
        public void MoveParticipantFromEntity(Guid projectId, ProjectParticipant projectParticipant, EntityRelation oldRelation)
        {
            InTransaction(access =>
            {
                EntityDao<EntityRelation>.Delete(access, oldRelation.Id);
                Add(access, projectId, projectParticipant);
            });
        }

        /// <summary>Turns a participant into a contact linked to the project (the new relation).</summary>
        public void MoveParticipantFromProject(Guid projectId, ProjectParticipant projectParticipant, EntityRelation newRelation)
        {
            InTransaction(access =>
            {
                Remove(access, projectId, projectParticipant);
                EntityDao<EntityRelation>.Insert(access, newRelation);
            });
        }

        /// <summary>
        /// Overwrites the passed object's ProjectId and clears its Id before the insert, so the
        /// caller's object is changed and no id it carried is reused.
        /// </summary>
        private static void Add(Access access, Guid projectId, ProjectParticipant participant)
        {
            participant.ProjectId = projectId;
            participant.Id = Guid.Empty;
            EntityDao<ProjectParticipant>.Insert(access, participant);
        }

        /// <summary>
        /// Rows match by project and UserId, not by participant id, so only UserId needs to be set
        /// on the object.
        /// </summary>
        private static void Remove(Access access, Guid projectId, ProjectParticipant participant)
        {
            EntityDao<ProjectParticipant>.DeleteWhere(access, "ProjectId = @projectId AND UserId = @userId",
                new Parameters { { "@projectId", projectId }, { "@userId", participant.UserId } });
        }

        private static void Notify(ProjectLong projectLong)
        {
            using (var access = Access.NewAccess())
            {
                // Users that are missing or have no e-mail address are skipped.
                foreach (var user in projectLong.Participants.Select(p => EntityDao<User>.Read(access, p.UserId)).Where(u => !string.IsNullOrEmpty(u?.EmailAddress)))
                {
                    // One message per user goes to the e-mail gateway queue, sent from the bulk
                    // address, with the project name in the subject and body.
                    ProcessMessage.SendMessage(PELDEBEX.Utils.Common.Constants.ToEmailGatewayServerMsmqName, "Project notification", new MessageEventArgs(new MailMsgShort
                    {
                        Subject = "Project " + projectLong.Project.Name,
                        Body = "You take part in the project " + projectLong.Project.Name + ".",
                        From = EmailGatewayConstants.BulkEmailAddress,
                        To = user.EmailAddress
                    }));
                }
            }
        }

        /// <summary>
        /// The work must do all its reads and writes on the given access to share its transaction;
        /// if it throws, CommitTransaction is skipped.
        /// </summary>
        private static void InTransaction(Action<Access> work)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                work(access);
                access.CommitTransaction();
            }
        }
    }
}
