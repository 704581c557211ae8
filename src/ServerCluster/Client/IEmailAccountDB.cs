/*
 * Remote contract for e-mail accounts: finds an account by its address, lists its IMAP folders and
 * tests its outgoing and incoming side.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.Utils.Mail;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IEmailAccountDB
    {
        EmailAccount FindByEmailAddress(string emailAddress);
        IList<ImapMailFolder> LoadAllImapMailFolders(EmailAccount emailAccount);
        TestResult TestOutgoing(EmailAccount emailAccount);
        /// <summary>
        /// The incoming test also takes the IMAP folder to use.
        /// </summary>
        TestResult TestIncoming(EmailAccount emailAccount, ImapFolder imapFolder);
    }
}
