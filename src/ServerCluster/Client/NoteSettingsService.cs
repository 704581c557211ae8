/*
 * Binds the single-object service to note settings, adding no members.
 */
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public class NoteSettingsService : SingleObjectService<NoteSettings>, INoteSettingsService
    {
    }
}
