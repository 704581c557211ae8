using System;
using System.Configuration;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>
    /// Sends text messages through the SMS gateway at the setting SmsGatewayUrl: POST {url}messages with
    /// {"to": number, "text": content}; the gateway answers {"id": ..., "status": "sent" | "failed", "error": ...}.
    /// </summary>
    public class SMSMessageSendService : ISMSMessageSendService
    {
        private static readonly string GatewayUrl = ConfigurationManager.AppSettings["SmsGatewayUrl"];

        /// <summary>Sends the message; one the gateway took is stored in the caller's thread with the number (a new thread when there is none).</summary>
        public async Task<SMSInfo> Send(SMSSendDetailArgs smsSendDetailArgs)
        {
            var sessionId = SessionContext.GetSessionContext().SessionId;
            var info = new SMSInfo();
            try
            {
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    var answer = JObject.Parse(await client.UploadStringTaskAsync(new Uri(new Uri(GatewayUrl), "messages"),
                        JsonConvert.SerializeObject(new { to = smsSendDetailArgs.PhoneNumber, text = smsSendDetailArgs.Content })));
                    info.IsSent = (string)answer["status"] == "sent";
                    info.ErrorMessage = (string)answer["error"];
                }
            }
            catch (WebException ex)
            {
                info.ErrorMessage = ex.Message;
            }
            if (!info.IsSent)
            {
                return info;
            }
            var detail = new SMSDetail { Content = smsSendDetailArgs.Content, IsRead = true };
            using (var access = Access.NewAccess())
            {
                var ownerId = CheckRights.GetUserIdFromSessionId(access, sessionId);
                var thread = EntityDao<SMSMain>.LoadFirst(access, "OwnerId = @ownerId AND PhoneNumber = @number",
                                 new Parameters { { "@ownerId", ownerId }, { "@number", smsSendDetailArgs.PhoneNumber } })
                             ?? new SMSMain { OwnerId = ownerId, PhoneNumber = smsSendDetailArgs.PhoneNumber, DateCreated = DateTime.Now };
                detail.SMSMainId = EntityDao<SMSMain>.Save(access, thread);
                EntityDao<SMSDetail>.Insert(access, detail);
            }
            info.SMSDetailId = detail.Id;
            return info;
        }
    }
}
