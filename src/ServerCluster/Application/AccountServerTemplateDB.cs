/*
 * Exposes account server templates to remote callers through LoadAll, which passes through to a
 * DAO taken lazily from the Spring application context by the name "AccountServerTemplateDao".
 * Returning null from InitializeLifetimeService gives the remoted object an infinite lease.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.ServerCluster.Email.Capture;

using Spring.Context;
using Spring.Context.Support;

namespace PELDEBEX.ServerCluster.Application
{
    class AccountServerTemplateDB : MarshalByRefObject, Client.IAccountServerTemplateDB
    {

        private Email.Capture.IAccountServerTemplateDao m_accountServerTemplateDao;

        private Email.Capture.IAccountServerTemplateDao AccountServerTemplateDao
        {
            get
            {
                // The lookup runs on first use. If the context object is not an
                // IAccountServerTemplateDao, the as-cast leaves the field null and the lookup
                // repeats on the next access.
                if (m_accountServerTemplateDao == null)
                {
                    IApplicationContext ctx = ContextRegistry.GetContext();
                    m_accountServerTemplateDao = ctx.GetObject("AccountServerTemplateDao") as IAccountServerTemplateDao;
                }

                return m_accountServerTemplateDao;
            }
        }

        #region IAccountServerTemplateDB Members

        public IList<AccountServerTemplate> LoadAll()
        {
            IList<AccountServerTemplate> result = AccountServerTemplateDao.LoadAll();
            
            return result;
        }

        #endregion

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
