/*
 * Pushes team-synchronisation notices to project participants without blocking the caller.
 * TeamSynchronizer.Synchronize starts a background thread that runs a TeamSyncImpl. The plain
 * overload lets that thread look up the item's project participants and relations itself, while
 * the delete overload takes both from the caller. In either case TeamSyncImpl builds an
 * ItemSynchronization message carrying the item type, the relations and the session id, addresses
 * it to the contact ids and queues it for the message server. Exceptions on the thread are logged
 * and never reach the caller.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using log4net;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Event;
using PELDEBEX.ServerCluster.Message.Delegate;

#region Namespace Documentation
/// <summary>
/// 
/// The file will contain some documents of items for data synchronize in team.
/// 
/// The types of items could be collabration items and non-collabration items.
/// 
/// will be sent back to clients what item was changed and with new or modified locations of client.
/// 
/// ------------------------------------------------------
/// 
/// Client Message - a message will send back from Server(Cluster) to clients for team synchronization
/// 
/// </summary>
#endregion

namespace PELDEBEX.ServerCluster.Application
{
#region Class TeamSynchronizer
/// <summary>
/// 
/// 
/// Class Name: TeamSynchronizer
/// 
/// Presents a wrapper thread for starting the process.
/// 
/// 
/// </summary>
#endregion
public class TeamSynchronizer
{
    /// <summary>
    /// Returns as soon as the thread starts, and no reference to it is kept, so callers cannot wait
    /// for the result. IsBackground means a pending sync does not keep the process alive.
    /// </summary>
    public static void Synchronize(ItemType itemType, Guid itemId, Guid sessionId)
    {
        var synchronizeItem = new TeamSyncImpl(itemType, itemId, sessionId);

        var threadStartMethod = new ThreadStart(synchronizeItem.Proc);

        var thread = new Thread(threadStartMethod) { Name = "Team Sync", IsBackground = true };
        thread.Start();
    }

    /// <summary>
    /// The thread runs ProcForDelete, which does no database lookup and sends to contactIds and
    /// itemRelations exactly as the caller supplied them.
    /// </summary>
    public static void Synchronize(ItemType itemType, Guid itemId, Guid sessionId, IList<Guid> contactIds, IList<ItemRelation> itemRelations)
    {
        var synchronizeItem = new TeamSyncImpl(itemType, itemId, sessionId, contactIds, itemRelations);

        var threadStartMethod = new ThreadStart(synchronizeItem.ProcForDelete);

        var thread = new Thread(threadStartMethod) { Name = "Team Sync", IsBackground = true };
        thread.Start();
    }

    #region get participants
    /// <summary>
    /// Loads the item's relations to projects, where each relation's LeftId is the project id, and
    /// concatenates the participant contact ids of every such project. Duplicates are not removed,
    /// so a contact in two projects appears twice. Returns null rather than an empty list when
    /// nothing is found, which is what ItemSynchronize tests for. For example, projects with 3 and
    /// 0 participants give an array of 3 ids.
    /// </summary>
    public static IList<Guid> GetParticipants(ItemType itemType, Guid itemId)
    {
        using (var access = Access.NewAccess())
        {
            IList<ItemRelation> itemRelations = ItemRelationOps.LoadAll(access, EntityType.Project, itemType, itemId);

            List<Guid> participants = new List<Guid>();
            foreach (ItemRelation itemRelation in itemRelations)
            {
                Guid projectId = itemRelation.LeftId;
                IList<Guid> contactIds = ProjectParticipantOps.GetProjectParticipantSystemContactIds(access, projectId);
                participants.AddRange(contactIds);
            }
            if (participants.Count == 0) return null;
            
            return participants.ToArray();
        }
    }

    /// <summary>
    /// Only Project yields participants here. Any other entity type returns an empty list, not null
    /// as the overload above does.
    /// </summary>
    public static IList<Guid> GetParticipants(EntityType entityType, Guid entityId)
    {
        using (var access = Access.NewAccess())
        {
            IList<Guid> participants = new List<Guid>();

            if (entityType == EntityType.Project)
            {
                participants = ProjectParticipantOps.GetProjectParticipantSystemContactIds(access, entityId);
            }
            return participants;
        }
    }
    #endregion

    /// <summary>
    /// Unlike GetParticipants, this passes no entity type to ItemRelationOps.LoadAll.
    /// </summary>
    public static IList<ItemRelation> GetItemRelations(ItemType itemType, Guid itemId)
    {
        using (var access = Access.NewAccess())
        {
           IList<ItemRelation> itemRelations = ItemRelationOps.LoadAll(access, itemType, itemId);
           return itemRelations;
        }
    }
}

#region Class TeamSyncImpl
/// <summary>
/// 
/// 
/// Class Name: TeamSyncImpl
/// 
/// </summary>
#endregion
public class TeamSyncImpl
{
    private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    #region Member Variables    
    private readonly ItemType m_itemType;
    private readonly Guid m_itemId;
    private readonly Guid m_sessionId;
    /// <summary>
    /// Set only by the second constructor. After the first constructor it stays null, and
    /// ProcForDelete would then skip sending.
    /// </summary>
    private readonly IList<Guid> m_contactIds;
    private readonly IList<ItemRelation> m_itemRelations;
    #endregion

    public TeamSyncImpl(ItemType itemType, Guid itemId, Guid sessionId)
    {
        m_itemType = itemType;
        m_itemId = itemId;
        m_sessionId = sessionId;
    }

    public TeamSyncImpl(ItemType itemType, Guid itemId, Guid sessionId,IList<Guid> contactIds, IList<ItemRelation> itemRelations)
    {
        m_itemType = itemType;
        m_itemId = itemId;
        m_sessionId = sessionId;
        m_contactIds = contactIds;
        m_itemRelations = itemRelations;
    }
    #region function
    public void Proc()
    {
        ItemSynchronize(m_itemType, m_itemId,m_sessionId);
    }

    /// <summary>
    /// A null contact list skips sending, but an empty non-null list still builds and queues a
    /// message with no recipients. The ids are logged space-separated before sending.
    /// </summary>
    public void ProcForDelete()
    {
        m_logger.Debug("Enter proc4delete");
        try
        {
            if (m_contactIds == null)
            {
                m_logger.DebugFormat("no contactIds available, skip the synchronization message!");
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (Guid contactId in m_contactIds) sb.Append(contactId + " ");
            m_logger.Debug("send message to following contacts " + sb);
            var itemSyncEventArgs = BuildClientSyncEventArg(m_contactIds, m_itemType,m_itemRelations, m_sessionId);
            string msg = string.Format("{0} Event: [{1}]", "Team", "Synchronization");
            ProcessMessage.SendMessage(Constants.ToMessageServerMsmqName, msg, itemSyncEventArgs);
        }
        catch (Exception ex)
        {
            m_logger.Error("Exception at ItemSynchroize", ex);
        }
    }

    /// <summary>
    /// Runs on the sync thread and opens its own accesses through TeamSynchronizer, so its reads
    /// share no transaction with the caller that started the thread.
    /// </summary>
    private static void ItemSynchronize(ItemType itemType, Guid itemId, Guid sessionId)
    {
        m_logger.DebugFormat("Enter ItemSynchronize({0},{1})", itemType, itemId);

        try
        {
            var contactIds = TeamSynchronizer.GetParticipants(itemType, itemId);
            if (contactIds == null)
            {
                m_logger.DebugFormat("no contactIds available, skip the synchronization message!");
                return;
            }
            var itemRelations = TeamSynchronizer.GetItemRelations(itemType, itemId);
            var itemSyncEventArgs = BuildClientSyncEventArg(contactIds, itemType,itemRelations, sessionId);
            string msg = string.Format("{0} Event: [{1}]", "Team", "Synchronization");
            ProcessMessage.SendMessage(Constants.ToMessageServerMsmqName, msg, itemSyncEventArgs);
        }
        catch (Exception e)
        {
            m_logger.Error("Exception at ItemSynchroize", e);
        }

    }

    /// <summary>
    /// The record carries the item type and relations but not the item id. Recipients go in
    /// ToContactIds, whereas BaseDB.SendMessage fills ToUserIds.
    /// </summary>
    private static MessageEventArgs BuildClientSyncEventArg(IList<Guid> contactIds, ItemType itemType, IList<ItemRelation> itemRelations, Guid sessionId)
    {

        var syncRecord = new ItemSyncRecord(itemType,itemRelations);

        var itemSyncEventArgs = new MessageEventArgs(MessageType.ItemSynchronization, syncRecord)
        {   ToContactIds = contactIds,
            SessionId = sessionId
        };
        return itemSyncEventArgs;
    }
    #endregion
}
}
