/*
 * Remote access to the note settings through INoteSettingsService. Get and SaveOrUpdate both work
 * without an id, on whatever settings the service keeps.
 */
using System;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;

using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// NoteSettingsDB 的摘要描述。
    /// </summary>
    public class NoteSettingsDB : MarshalByRefObject, INoteSettingsDB
    {
        private readonly INoteSettingsService m_noteSettingsService;

        public NoteSettingsDB(INoteSettingsService noteSettingsService)
        {
            m_noteSettingsService = noteSettingsService;
        }

        public void SaveOrUpdate(NoteSettings noteSettings)
        {
            // Whether the call inserts or updates is left to the service.
            m_noteSettingsService.SaveOrUpdate(noteSettings);
        }

        public NoteSettings Get()
        {
            return m_noteSettingsService.Get();
        }

        /// <summary>
        /// A null lease means the remoting object does not expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
