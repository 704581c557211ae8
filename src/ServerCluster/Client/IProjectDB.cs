/*
 * Project data-access contract covering reads by id or ticket number, per-user lists, writes, bulk
 * disabling and participant changes. IProjectService declares a parallel set of participant moves.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IProjectDB
    {
        ProjectLong Read(Guid projectId);
        ProjectShort ProjectFromProjectId(Guid projectId);
        /// <summary>
        /// Takes the string number that e-mails carry in their subject (Project.TicketId), not a
        /// Guid.
        /// </summary>
        ProjectShort ProjectFromTicketId(string ticketId);
        IList<ProjectShort> LoadAllProjectsByUserId(Guid userId);
        IList<ProjectShort> LoadAllProjectsByUserId(Guid userId, bool showCompleted);
        IList<ProjectShort> LoadRecentProjectsByUserId(Guid userId, int maxResult);
        ProjectLong Insert(ProjectLong projectLong);
        void Update(ProjectLong project);
        void Delete(Guid projectId);
        /// <summary>
        /// Takes many ids and one flag, so a single call sets the disabled state for a whole batch.
        /// </summary>
        void SetDisable(IList<Guid> projectIds, bool disabled);
        IList<ProjectParticipant> FindAllProjectParticipants(Guid userId);
        IList<ProjectParticipant> FindAllParticipantsFromProjectId(Guid projectId);
        void MoveParticipants(Project sourceProject, Project destProject, List<ProjectParticipant> projectParticipants);
        void InsertParticipants(Project project, List<ProjectParticipant> projectParticipants);
        void RemoveParticipants(Project project, List<ProjectParticipant> projectParticipants);
        string GetBulkEmailAddress();
        /// <summary>
        /// Returns the same kind of flag that IProjectService.Save takes as sendNotifyEmail.
        /// </summary>
        bool GetSendNotifyEmail();
        void MoveProject(Project project, ProjectParticipant oldProjectParticipant, ProjectParticipant newProjectParticipant);
        /// <summary>
        /// The Entity and Project forms take the old and the new EntityRelation respectively.
        /// </summary>
        void MoveProjectParticipantFromEntity(Guid projectId, ProjectParticipant projectParticipant, EntityRelation oldRelation);
        void MoveProjectParticipantFromProject(Guid projectId, ProjectParticipant projectParticipant, EntityRelation newRelation);
        IList<Guid> FindAllUsersFromProjectId(Guid projectId);
    }
}
