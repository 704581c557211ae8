using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.Utils.Mail;

namespace PELDEBEX.ServerCluster.Application
{
    public class MailServerUtils : IMailServerUtils
    {
        public IList<ImapMailFolder> LoadAllImapFolders(EmailAccount emailAccount)
        {
            throw new NotImplementedException();
        }

        public TestResult TestSend(EmailAccount emailAccount)
        {
            throw new NotImplementedException();
        }

        public TestResult TestReceive(EmailAccount emailAccount, ImapFolder imapFolder)
        {
            throw new NotImplementedException();
        }
    }
}
