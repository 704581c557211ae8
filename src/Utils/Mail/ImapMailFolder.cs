using System;

namespace PELDEBEX.Utils.Mail
{
    /// <summary>A folder on an IMAP server, as the server lists it.</summary>
    [Serializable]
    public class ImapMailFolder : ImapFolder
    {
    }
}
