/*
 * NoteSettings object service with a keyless Get and a combined save-or-update.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface INoteSettingsService : IObjectService<NoteSettings>
    {
        void SaveOrUpdate(NoteSettings noteSettings);
        NoteSettings Get();
    }
}
