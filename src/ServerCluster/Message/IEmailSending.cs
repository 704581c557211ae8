using PELDEBEX.ServerCluster.Message.Delegate;

namespace PELDEBEX.ServerCluster.Message
{
    /// <summary>
    /// Sends the e-mails that reach the e-mail gateway queue.
    /// </summary>
    public interface IEmailSending
    {
        void Send(MailMsgShort mail);
    }
}
