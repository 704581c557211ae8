/*
 * Project service contract over the generic object service. It hides the inherited Get with one
 * that returns ProjectLong, and adds writes and participant moves that mirror IProjectDB.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IProjectService : IObjectService<Project>
    {
        /// <summary>The project with its participants.</summary>
        new ProjectLong Get(Guid projectId);

        /// <summary>
        /// Unlike IProjectDB.Insert, takes the notify-email choice and a sync flag on each call.
        /// </summary>
        ProjectLong Save(ProjectLong projectLong, bool sendNotifyEmail, bool isSync);
        void Update(ProjectLong projectLong);
        /// <summary>
        /// Returns plain Project, not ProjectLong, for the given ids.
        /// </summary>
        IList<Project> LoadAllByIds(IList<Guid> projectIds);
        void SetDisable(IList<Guid> projectIds, bool disabled);
        void MoveParticipants(Project sourceProject, Project destProject, List<ProjectParticipant> projectParticipants);
        void InsertParticipants(Project project, List<ProjectParticipant> projectParticipants);
        void RemoveParticipants(Project project, List<ProjectParticipant> projectParticipants);
        void MoveProject(Project project, ProjectParticipant oldProjectParticipant, ProjectParticipant newProjectParticipant);
        /// <summary>
        /// Has the same parameters as IProjectDB.MoveProjectParticipantFromEntity under a shorter
        /// name.
        /// </summary>
        void MoveParticipantFromEntity(Guid projectId, ProjectParticipant projectParticipant, EntityRelation oldRelation);
        void MoveParticipantFromProject(Guid projectId, ProjectParticipant projectParticipant, EntityRelation newRelation);
    }
}
