/*
 * Reads and updates users. It lists short user records and looks a user up by user id, contact id,
 * email address, or email address with password. It also changes a user's password.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.SecureChannel;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IUserDB
    {
        User Read(Guid userId);

        void Update(User user);

        IList<UserShort> ReadAll();

        UserShort UserFromUserId(Guid userId);

        UserShort UserFromContactId(Guid contactId);

        UserShort UserFromEmailAddress(string emailAddress);

        /// <summary>
        /// Takes the email address and the password together; the other lookups take a single key.
        /// </summary>
        UserShort UserFromEmailAddressPassword(string emailAddress, string password);

        void ChangePassword(Guid userId, string newPassword);
    }
}
