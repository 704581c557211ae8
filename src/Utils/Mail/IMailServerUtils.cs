using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.Utils.Mail
{
    /// <summary>Talks to the mail servers of an e-mail account (IMAP folders, test send and receive).</summary>
    public interface IMailServerUtils
    {
        IList<ImapMailFolder> LoadAllImapFolders(EmailAccount emailAccount);
        TestResult TestSend(EmailAccount emailAccount);
        TestResult TestReceive(EmailAccount emailAccount, ImapFolder imapFolder);
    }
}
