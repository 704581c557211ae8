using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The stored user settings, by user and key.
    /// </summary>
    public interface IUserSettingDao
    {
        /// <summary>Stores the setting (replacing the one of the same user and key); returns its id.</summary>
        Guid SaveOrUpdate(UserSetting userSetting);

        /// <summary>The setting of the user with that key, or null.</summary>
        UserSetting Get(Guid userId, string key);

        void Remove(Guid userId, string key);

        IList<UserSetting> LoadAll(Guid userId);
    }
}
