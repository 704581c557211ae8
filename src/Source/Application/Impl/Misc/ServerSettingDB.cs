/*
 * Stores server settings through a DAO and, after each save or delete, broadcasts a message about
 * the change to every user id the permission service returns. The DAO is looked up by name from
 * the Spring application context in the constructor, while the permission service is injected.
 * Both notifications go out on the cluster named by the ClusterName app setting.
 */
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Message.Delegate;
using System;
using System.Configuration;
using PELDEBEX.ServerCluster.Permission;
using PELDEBEX.ServerCluster.Core;
using Spring.Context.Support;
using Spring.Context;
using Spring.Objects.Factory;

namespace PELDEBEX.ServerCluster.Application
{
    public class ServerSettingDB : MarshalByRefObject, IServerSettingDB
    {
        private readonly IPermissionService permissionService;
        private readonly IServerSettingDao serverSettingDao;

        public ServerSettingDB(IPermissionService permissionService)
        {
            this.permissionService = permissionService;
            // The DAO comes from the global Spring context, so that context must already be
            // initialised and define "serverSettingDao" before this class is built. The cast
            // throws if the object is of another type.
            IApplicationContext context = ContextRegistry.GetContext();
            this.serverSettingDao = (IServerSettingDao) context.GetObject("serverSettingDao");
        }

        public void SaveOrUpdate(ServerSetting serverSetting)
        {
            serverSettingDao.SaveOrUpdate(serverSetting);
            // Notification follows the save, so if the save throws, no message is sent.
            NotifyUsers(serverSetting);
        }

        public ServerSetting Get(string key)
        {
            return serverSettingDao.Get(key);
        }

        public void Delete(string key)
        {
            serverSettingDao.Delete(key);
            // Only the key is known after deletion, so the message carries a setting with just its
            // key filled in.
            ServerSetting serverSetting = new ServerSetting() { Key = key };
            DeleteSettingEvent(serverSetting);
        }

        private void NotifyUsers(ServerSetting serverSetting)
        {
            // notify users about new or updated server setting
            var allUserIds = this.permissionService.LoadAllUserIds();
            // The subject names the setting by its key so receivers can tell which one changed.
            var subject = $"New Server Setting: id={ serverSetting.Key }";
            var serverSettingMessage = new ServerSettingMessage(serverSetting, ServerSettingMessageType.SaveOrUpdate);
            var e = new MessageEventArgs(MessageType.ServerSetting, serverSettingMessage)
            {
                ToUserIds = allUserIds,
            };

            // The cluster name is read from app settings on each send; a missing key gives null
            // from the AppSettings indexer.
            ProcessMessage.SendMessage(ConfigurationManager.AppSettings["ClusterName"], subject, e);
        }

        private void DeleteSettingEvent(ServerSetting serverSetting)
        {
            // notify users about deleted server setting
            var allUserIds = this.permissionService.LoadAllUserIds();
            var subject = $"Server Setting Removed: id={ serverSetting.Key }";
            // The Delete message type lets receivers tell a removal apart from a save or update
            // that uses the same message class.
            var serverSettingMessage = new ServerSettingMessage(serverSetting, ServerSettingMessageType.Delete);
            var e = new MessageEventArgs(MessageType.ServerSetting, serverSettingMessage)
            {
                ToUserIds = allUserIds,
            };

            ProcessMessage.SendMessage(ConfigurationManager.AppSettings["ClusterName"], subject, e);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
