/*
 * Exposes reading, inserting and updating FaxUser records to remote callers. Each call opens its
 * own Access named "PELDEBEXAppService", hands it to the generic EntityDao and disposes it when
 * the call ends, so no database state is kept between calls.
 */
using System;

using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Fax;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary> FaxUserDB
    /// implement application IFaxUserDB
    /// </summary>
    public class FaxUserDB : MarshalByRefObject, Client.IFaxUserDB
    {        
        #region IFaxUserDB Members

        public FaxUser Read(System.Guid userId)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                return EntityDao<FaxUser>.Read(access, userId);
            }
        }

        /// <summary>
        /// Returns the Guid that EntityDao reports for the inserted record.
        /// </summary>
        public Guid Insert(FaxUser faxUser)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                return EntityDao<FaxUser>.Insert(access, faxUser);
            }
        }

        public void Update(FaxUser faxUser)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                EntityDao<FaxUser>.Update(access, faxUser);
            }
        }

        #endregion

        #region MarshalByRefObject Members

        /// <summary>
        /// A null lease keeps the remoted instance alive for as long as the process runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion
    }
}
