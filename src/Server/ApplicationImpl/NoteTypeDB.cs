/*
 * Remote facade for note types over INoteTypeService. It mirrors the invoice-term pattern: a full
 * list loaded with a default filter, a usage check by id, and batched changes in one UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// NoteTypeDB 的摘要描述。
    /// </summary>
    public class NoteTypeDB : MarshalByRefObject, INoteTypeDB
    {
        private readonly INoteTypeService m_noteTypeService;

        public NoteTypeDB(INoteTypeService noteTypeService)
        {
            m_noteTypeService = noteTypeService;
        }

        public IList<NoteType> LoadAll()
        {
            // No caller filter reaches the service; the default PageSortFilter decides what is
            // returned.
            ListResponse<NoteType> response = m_noteTypeService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList<NoteType>(response.Data);
            return response.Data;
        }

        public bool IsUsed(Guid id)
        {
            return m_noteTypeService.IsUsed(id);
        }

        /// <summary>
        /// The returned bag comes from the service, not from the bag that was passed in.
        /// </summary>
        public UpdateBag<NoteType> Update(UpdateBag<NoteType> noteTypes)
        {
            return m_noteTypeService.Update(noteTypes);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
