/*
 * Gives callers access to projects and their participants. Writes and participant moves are passed
 * to the injected project service. Lookups by project id, ticket id or user id open an Access
 * scope and call static ops classes, and list results pass through LargeQuery before they are
 * returned. Participant and move operations turn any failure into a TransactionException whose
 * message names the user of the current session. The only state is the injected service and a
 * static logger, and InitializeLifetimeService keeps this remoting object from expiring.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Email.Gateway;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
   public class ProjectDB : MarshalByRefObject, IProjectDB
   {
      /// <summary>
      /// Shared by all instances; the logger category is the declaring type, found by reflection at
      /// type initialisation.
      /// </summary>
      private static readonly ILogger Logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
      /// <summary>
      /// Set once in the constructor; writes, participant changes and Read go through it, while the
      /// lookups below bypass it.
      /// </summary>
      private readonly IProjectService _projectService;
      public ProjectDB(IProjectService projectService)
      {
         _projectService = projectService;
      }
      /// <summary>
      /// No Access scope is opened here, unlike the lookup methods below; the service's result is
      /// returned as is.
      /// </summary>
      public ProjectLong Read(Guid projectId)
      {
         return _projectService.Get(projectId);
      }
      public ProjectShort ProjectFromProjectId(Guid projectId)
      {
         // The using block disposes the Access scope once the ops call returns or throws, so the
         // scope never outlives the call.
         using (Access access = Access.NewAccess(1352))
         {
            return ProjectOps.ProjectFromProjectId(access, projectId);
         }
      }
      public ProjectShort ProjectFromTicketId(string ticketId)
      {
         using (Access access = Access.NewAccess(1352))
         {
            return ProjectOps.ProjectFromTicketId(access, ticketId);
         }
      }
      /// <summary>
      /// Only the query is timed, and the time is logged in milliseconds. The list then goes
      /// through HandleCustomList before it is returned. The third argument is 0 here, where
      /// LoadRecentProjectsByUserId passes its maxResult to the same op.
      /// </summary>
      public IList<ProjectShort> LoadAllProjectsByUserId(Guid userId)
      {
         using (Access access = Access.NewAccess(1352))
         {
            var stopWatch = Stopwatch.StartNew();

            var projects = ProjectOps.LoadAllProjectsByUserId(access, userId, 0);

            stopWatch.Stop();

            Logger.LogInformation("Time spent: {0}", stopWatch.ElapsedMilliseconds);

            LargeQuery.HandleCustomList(projects);
            return projects;
         }
      }

      /// <summary>
      /// This overload calls a different op that takes the showCompleted flag, then follows the
      /// same time, log and HandleCustomList steps.
      /// </summary>
      public IList<ProjectShort> LoadAllProjectsByUserId(Guid userId, bool showCompleted)
      {
         using (Access access = Access.NewAccess(1352))
         {
            var stopWatch = Stopwatch.StartNew();

            var projects = ProjectOps.LoadAllProjectsByUserIdByCompleted(access, userId, showCompleted);

            stopWatch.Stop();

            Logger.LogInformation("Time spent: {0}", stopWatch.ElapsedMilliseconds);

            LargeQuery.HandleCustomList(projects);
            return projects;
         }
      }
      /// <summary>
      /// Unlike the LoadAll overloads, nothing is timed, and the list goes through HandleList
      /// instead of HandleCustomList.
      /// </summary>
      public IList<ProjectShort> LoadRecentProjectsByUserId(Guid userId, int maxResult)
      {
         using (Access access = Access.NewAccess(1352))
         {
            var projects = ProjectOps.LoadAllProjectsByUserId(access, userId, maxResult);
            LargeQuery.HandleList(projects);
            return projects;
         }
      }
      /// <summary>
      /// Save is called with the fixed flags true and false, and the service's returned project is
      /// handed back rather than the argument.
      /// </summary>
      public ProjectLong Insert(ProjectLong projectLong)
      {
         return _projectService.Save(projectLong, true, false);
      }
      public void Update(ProjectLong project)
      {
         _projectService.Update(project);
      }
      public void Delete(Guid projectId)
      {
         _projectService.Delete(projectId);
      }
      public void SetDisable(IList<Guid> projectIds, bool disabled)
      {
         _projectService.SetDisable(projectIds, disabled);
      }
      /// <summary>
      /// Uses the same pattern as LoadAllProjectsByUserId: time the query, log the milliseconds,
      /// then HandleCustomList.
      /// </summary>
      public IList<ProjectParticipant> FindAllProjectParticipants(Guid userId)
      {
         using (Access access = Access.NewAccess(1352))
         {
            var stopWatch = Stopwatch.StartNew();

            var userList = ProjectParticipantOps.FindAllProjectParticipants(access, userId);

            stopWatch.Stop();

            Logger.LogInformation("Time spent: {0}", stopWatch.ElapsedMilliseconds);

            LargeQuery.HandleCustomList(userList);
            return userList;
         }
      }
      /// <summary>
      /// Nothing is timed here, and the result goes through HandleList before it is returned.
      /// </summary>
      public IList<ProjectParticipant> FindAllParticipantsFromProjectId(Guid projectId)
      {
         using (Access access = Access.NewAccess(1352))
         {
            var projectUsers = ProjectParticipantOps.ReadProjectParticipants(access, projectId);
            LargeQuery.HandleList(projectUsers);
            return projectUsers;
         }
      }
      public void MoveParticipants(Project sourceProject, Project destProject, List<ProjectParticipant> projectParticipants)
      {
         // The Access scope is opened before the try only so the catch block can look up the
         // session user. The service call itself is not given it.
         using (Access access = Access.NewAccess(1352))
         {
            try
            {
               _projectService.MoveParticipants(sourceProject, destProject, projectParticipants);
            }
            catch (Exception e)
            {
               // The message combines the user id found from the current session's SessionId,
               // fixed text and this class's name. If that lookup throws, its exception replaces
               // the original one.
               var errorMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), "ProjectParticipants are not moved to other project.", GetType().Name);
               Logger.LogError(e, "{0}", errorMessage);
               // Every failure is rethrown as one exception type, with the original kept as the
               // inner exception so the cause survives.
               throw new TransactionException(errorMessage, e);
            }
         }
      }
      public void InsertParticipants(Project project, List<ProjectParticipant> projectParticipants)
      {
         using (Access access = Access.NewAccess(1352))
         {
            try
            {
               _projectService.InsertParticipants(project, projectParticipants);
            }
            catch (Exception e)
            {
               var errorMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), "ProjectParticipants are not inserted to project.", GetType().Name);
               Logger.LogError(e, "{0}", errorMessage);
               throw new TransactionException(errorMessage, e);
            }
         }
      }
      public void RemoveParticipants(Project project, List<ProjectParticipant> projectParticipants)
      {
         using (Access access = Access.NewAccess(1352))
         {
            try
            {
               _projectService.RemoveParticipants(project, projectParticipants);
            }
            catch (Exception e)
            {
               var errorMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), "ProjectParticipants are not removed from project.", GetType().Name);
               Logger.LogError(e, "{0}", errorMessage);
               throw new TransactionException(errorMessage, e);
            }
         }
      }
      /// <summary>
      /// Returns a constant directly, with no Access scope or service call.
      /// </summary>
      public string GetBulkEmailAddress()
      {
         return EmailGatewayConstants.BulkEmailAddress;
      }
      public bool GetSendNotifyEmail()
      {
         return Constants.SendNotifyEmail;
      }
      /// <summary>
      /// Uses the same wrap-and-rethrow pattern as the participant methods, with its own message
      /// text.
      /// </summary>
      public void MoveProject(Project project, ProjectParticipant oldProjectParticipant, ProjectParticipant newProjectParticipant)
      {
         using (Access access = Access.NewAccess(1352))
         {
            try
            {
               _projectService.MoveProject(project, oldProjectParticipant, newProjectParticipant);
            }
            catch (Exception e)
            {
               var errorMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), "ProjectEntity or owner is not moved to other entity.", GetType().Name);
               Logger.LogError(e, "{0}", errorMessage);
               throw new TransactionException(errorMessage, e);
            }
         }
      }
      public void MoveProjectParticipantFromEntity(Guid projectId, ProjectParticipant projectParticipant, EntityRelation oldRelation)
      {
         using (Access access = Access.NewAccess(1352))
         {
            try
            {
               _projectService.MoveParticipantFromEntity(projectId, projectParticipant, oldRelation);
            }
            catch (Exception e)
            {
               var errorMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), "Project participant from entity is not moved to participant from project.", GetType().Name);
               Logger.LogError(e, "{0}", errorMessage);
               throw new TransactionException(errorMessage, e);
            }
         }
      }
      public void MoveProjectParticipantFromProject(Guid projectId, ProjectParticipant projectParticipant, EntityRelation newRelation)
      {
         using (Access access = Access.NewAccess(1352))
         {
            try
            {
               _projectService.MoveParticipantFromProject(projectId, projectParticipant, newRelation);
            }
            catch (Exception e)
            {
               var errorMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), "Project participant from project is not moved to participant from entity.", GetType().Name);
               Logger.LogError(e, "{0}", errorMessage);
               throw new TransactionException(errorMessage, e);
            }
         }
      }

      /// <summary>
      /// Unlike the move methods, the static op here uses the Access scope inside the try, and any
      /// exception is wrapped the same way.
      /// </summary>
      public IList<Guid> FindAllUsersFromProjectId(Guid projectId)
      {
         using (Access access = Access.NewAccess(1352))
         {
            try
            {
               return ProjectSharingOps.GetProjectSharedToUsers(access, projectId);
            }
            catch (Exception e)
            {
               var errorMessage = CheckRights.GetTransactionExceptionMessage(CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId), "Project participant from project is not moved to participant from entity.", GetType().Name);
               Logger.LogError(e, "{0}", errorMessage);
               throw new TransactionException(errorMessage, e);
            }
         }
      }

      /// <summary>
      /// Returning null gives this remoting object an infinite lease, so the runtime does not drop
      /// it when a lease would time out.
      /// </summary>
      public override object InitializeLifetimeService()
      {
         return null;
      }
   }
}
