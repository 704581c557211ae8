/*
 * Keeps at most one stored setting per user and key by looking the pair up before each save. Each
 * public method opens its own Access and disposes it on return, and SaveOrUpdate does the look-up
 * and the save on that same Access.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The stored user settings, one per user and key.
    /// </summary>
    public class UserSettingDao : IUserSettingDao
    {
        /// <summary>
        /// Filter shared by Read and Remove, so both match a setting by exactly the same user and
        /// key.
        /// </summary>
        private const string ByUserAndKey = "UserId = @UserId AND Key = @Key";

        public Guid SaveOrUpdate(UserSetting userSetting)
        {
            using (Access access = Access.NewAccess())
            {
                // Reusing the found row's Id points the save at the stored setting instead of
                // adding a second one for the same key; with no match, the caller's Id is kept.
                userSetting.Id = Read(access, userSetting.UserId, userSetting.Key)?.Id ?? userSetting.Id;
                return EntityDao<UserSetting>.Save(access, userSetting);
            }
        }

        public UserSetting Get(Guid userId, string key)
        {
            using (Access access = Access.NewAccess())
            {
                return Read(access, userId, key);
            }
        }

        public void Remove(Guid userId, string key)
        {
            using (Access access = Access.NewAccess())
            {
                EntityDao<UserSetting>.DeleteWhere(access, ByUserAndKey, new Parameters { { "@UserId", userId }, { "@Key", key } });
            }
        }

        public IList<UserSetting> LoadAll(Guid userId)
        {
            using (Access access = Access.NewAccess())
            {
                // Sorted by key, so the list comes back in a stable order.
                return EntityDao<UserSetting>.LoadWhere(access, "UserId = @UserId ORDER BY Key", new Parameters { { "@UserId", userId } });
            }
        }

        private static UserSetting Read(Access access, Guid userId, string key)
        {
            return EntityDao<UserSetting>.LoadFirst(access, ByUserAndKey, new Parameters { { "@UserId", userId }, { "@Key", key } });
        }
    }
}
