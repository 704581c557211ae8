/*
 * Remotable service for links between items, where each link holds a primary and a secondary type
 * and id. Insert, Delete and Contains pass straight through to ItemLinkOps on a fresh access. The
 * ListAll overloads load one primary item's links, optionally narrowed to one secondary type, fill
 * in each link's display Subject and Date from the linked secondary item, and then pass the list
 * through LargeQuery.HandleList.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    public class ItemLinkDB : MarshalByRefObject, Client.IItemLinkDB
    {
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// No explicit transaction is opened here, unlike the writes in BaseDB.
        /// </summary>
        public void Insert(ItemLink link)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                ItemLinkOps.Insert(access, link);
            }
        }
        
        public void Delete(LinkedItemType primaryType, Guid primaryId, LinkedItemType secondaryType, Guid secondaryId)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                ItemLinkOps.Delete(access, primaryType, primaryId, secondaryType, secondaryId);
            }
        }
        
        public bool Contains(LinkedItemType primaryType, Guid primaryId, LinkedItemType secondaryType, Guid secondaryId)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                return ItemLinkOps.Contains(access, primaryType, primaryId, secondaryType, secondaryId, false);
            }
        }
        
        /// <summary>
        /// Both ListAll overloads run the detail lookups on the same access that loaded the links.
        /// </summary>
        public IList<ItemLink> ListAll(LinkedItemType primaryType, Guid primaryId)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                var records = ItemLinkOps.LoadAll(access, primaryType, primaryId);
                PopulateDetails(access, ref records);
                LargeQuery.HandleList(records);
                return records;
            }
        }

        public IList<ItemLink> ListAll(LinkedItemType primaryType, Guid primaryId, LinkedItemType secondaryType)
        {
            using (var access = Access.NewAccess("PELDEBEXAppService"))
            {
                var records = ItemLinkOps.LoadAll(access, primaryType, primaryId, secondaryType);
                PopulateDetails(access, ref records);
                LargeQuery.HandleList(records);
                return records;
            }
        }

        /// <summary>
        /// For each link, reads the secondary item chosen by SecondaryType and copies its subject
        /// and a date. Events and notes supply ModifiedOn, tasks supply Timestamp, and emails
        /// supply the SentOn of their inner Email. Links of any other type, or whose item is not
        /// found, keep the Subject and Date they were loaded with. A null list returns at once.
        /// There is one extra read per link, so 20 links cost 20 lookups.
        /// </summary>
        private void PopulateDetails(Access access, ref IList<ItemLink> records)
        {
            if (records == null) return;

            foreach (var r in records)
            {
                switch (r.SecondaryType)
                {
                    case LinkedItemType.Event:
                        var calendarItem = EntityDao<Calendar.Calendar>.Read(access, r.SecondaryId);
                        if (calendarItem != null)
                        {
                            r.Subject = calendarItem.Subject;
                            r.Date = calendarItem.ModifiedOn;
                        }
                        break;
                    case LinkedItemType.Note:
                        var noteItem = Note.NoteOps.ReadNote(access, r.SecondaryId);
                        if (noteItem != null)
                        {
                            r.Subject = noteItem.Subject;
                            r.Date = noteItem.ModifiedOn;
                        }
                        break;
                    case LinkedItemType.Task:
                        var taskItem = EntityDao<Task.Task>.Read(access, r.SecondaryId);
                        if (taskItem != null)
                        {
                            r.Subject = taskItem.Subject;
                            r.Date = taskItem.Timestamp;
                        }
                        break;
                    case LinkedItemType.Email:
                        var email = Email.EmailOps.Read(access, r.SecondaryId);
                        if (email != null)
                        {
                            // The email read returns a wrapper, and the subject and sent date come
                            // from its Email property.
                            r.Subject = email.Email.Subject;
                            r.Date = email.Email.SentOn;
                        }
                        break;
                }
            }
        }
    }
}
