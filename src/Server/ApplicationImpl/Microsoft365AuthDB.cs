/*
 * Remote wrapper over IMicrosoft365AuthService that builds an authentication URL for a given state
 * string and turns an access code into a Microsoft365Token. Both service calls are asynchronous
 * and are waited on with .Result.
 */
using System;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Sync.Microsoft365;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// Microsoft365AuthDB 的摘要描述。
    /// </summary>
    public class Microsoft365AuthDB : MarshalByRefObject, IMicrosoft365AuthDB
    {
        private IMicrosoft365AuthService m_microsoft365AuthService;

        public Microsoft365AuthDB(IMicrosoft365AuthService microsoft365AuthService)
        {
            m_microsoft365AuthService = microsoft365AuthService;
        }

        public string GetAuthenticationUrl(string state)
        {
            // The state string is passed to the service unchanged; the URL arrives once the task
            // finishes.
            return m_microsoft365AuthService.GetAuthenticationUrl(state).Result;
        }

        public Microsoft365Token GetToken(string accessCode)
        {
            // Blocks until the service produces the token; failures come back as an
            // AggregateException.
            return m_microsoft365AuthService.GetToken(accessCode).Result;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
