using System;

namespace PELDEBEX.Utils.Mail
{
    /// <summary>A folder on an IMAP server.</summary>
    [Serializable]
    public class ImapMailFolder
    {
    }
}
