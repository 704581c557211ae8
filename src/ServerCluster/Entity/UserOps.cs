using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.SecureChannel;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>
    /// Data access for the users.
    /// </summary>
    public class UserOps
    {
        protected UserOps()
        {
        }

        /// <summary>The users ordered by name; the disabled ones too when <paramref name="includeDisabled"/>.</summary>
        public static IList<UserShort> ReadAll(Access access, bool includeDisabled)
        {
            return LoadUsers(access, includeDisabled).Select(ToShort).ToList();
        }

        /// <summary>The users ordered by name; the disabled ones too when <paramref name="includeDisabled"/>.</summary>
        public static IList<User> LoadUsers(Access access, bool includeDisabled)
        {
            return EntityDao<User>.LoadWhere(access, includeDisabled ? "TRUE ORDER BY FullName" : "IsEnabled ORDER BY FullName");
        }

        /// <summary>The user with that id, or null (also when disabled, unless <paramref name="includeDisabled"/>).</summary>
        public static UserShort UserFromUserId(Access access, Guid userId, bool includeDisabled)
        {
            User user = EntityDao<User>.Read(access, userId);
            return user == null || (!user.IsEnabled && !includeDisabled) ? null : ToShort(user);
        }

        /// <summary>The enabled user with that id, or null.</summary>
        public static UserShort UserFromUserId(Guid userId)
        {
            using (Access access = Access.NewAccess())
            {
                return UserFromUserId(access, userId, false);
            }
        }

        /// <summary>The user the contact stands for, or null.</summary>
        public static UserShort UserFromSystemContactId(Access access, Guid contactId)
        {
            User user = EntityDao<User>.LoadFirst(access, "SystemContactId = @SystemContactId",
                new Parameters { { "@SystemContactId", contactId } });
            return user == null ? null : ToShort(user);
        }

        /// <summary>The user with that log-in e-mail address (any case), or null.</summary>
        public static UserShort UserFromEmailAddress(Access access, string emailAddress)
        {
            User user = EntityDao<User>.LoadFirst(access, "lower(EmailAddress) = lower(@EmailAddress)",
                new Parameters { { "@EmailAddress", emailAddress } });
            return user == null ? null : ToShort(user);
        }

        /// <summary>The user with that e-mail address and password, or null.</summary>
        public static UserShort UserFromEmailAddressPassword(Access access, string emailAddress, string password)
        {
            User user = EntityDao<User>.LoadFirst(access,
                "lower(EmailAddress) = lower(@EmailAddress) AND PasswordHash = crypt(@Password, PasswordHash)",
                new Parameters { { "@EmailAddress", emailAddress }, { "@Password", password ?? string.Empty } });
            return user == null ? null : ToShort(user);
        }

        /// <summary>Stores a new salted hash (bcrypt) of the password of the user.</summary>
        public static void ChangePassword(Access access, Guid userId, string newPassword)
        {
            int changed = access.Execute("UPDATE " + EntityDao<User>.TableName +
                " SET PasswordHash = crypt(@Password, gen_salt('bf', 10)) WHERE Id = @Id",
                new Parameters { { "@Password", newPassword ?? string.Empty }, { "@Id", userId } });
            if (changed == 0)
            {
                throw new ArgumentException("The user cannot be found: " + userId, nameof(userId));
            }
        }

        private static UserShort ToShort(User user)
        {
            return new UserShort
            {
                Id = user.Id,
                FullName = user.FullName,
                EmailAddress = user.EmailAddress,
                IsEnabled = user.IsEnabled
            };
        }
    }
}
