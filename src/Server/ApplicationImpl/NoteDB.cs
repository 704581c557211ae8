/*
 * Note data access that reuses all of EntityDB's behaviour over INoteService and overrides only
 * the default sort field used for top-latest queries.
 */
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// NoteDB.
    /// </summary>
    public class NoteDB : EntityDB<Note, NoteListView, INoteService>, INoteDB
    {
        /// <summary>
        /// The sort field name is read from a resource sentence each time the property is accessed.
        /// </summary>
        protected override string TopLatestDefaultSortField => PELDEBEXResources.GetSentence1472();

        public NoteDB(INoteService noteService) : base(noteService)
        {

        }
    }
}
