/*
 * Serializable record of a server setting and whether it was saved or updated, or deleted. Both
 * values are stored as given, and None is the default kind.
 */
using System;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// Message record about a server setting that was saved or removed.
    /// </summary>
    [Serializable]
    public class ServerSettingMessage
    {
        public ServerSettingMessage(ServerSetting serverSetting, ServerSettingMessageType messageType)
        {
            ServerSetting = serverSetting;
            MessageType = messageType;
        }

        public ServerSetting ServerSetting { get; }

        public ServerSettingMessageType MessageType { get; }
    }

    public enum ServerSettingMessageType
    {
        None = 0,
        SaveOrUpdate,
        Delete
    }
}
