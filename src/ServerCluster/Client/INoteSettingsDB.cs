/*
 * Saves or reads one NoteSettings record; Get takes no key.
 */
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface INoteSettingsDB
    {
        void SaveOrUpdate(NoteSettings noteSettings);
        NoteSettings Get();
    }
}
