using System;

namespace PELDEBEX.Utils.Mail
{
    /// <summary>An IMAP folder chosen for receiving.</summary>
    [Serializable]
    public class ImapFolder
    {
    }
}
