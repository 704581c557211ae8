/*
 * Sends an SMS from send arguments and returns an SMSInfo through a Task.
 */
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ISMSMessageSendService
    {
        System.Threading.Tasks.Task<SMSInfo> Send(SMSSendDetailArgs smsSendDetailArgs);
    }
}
