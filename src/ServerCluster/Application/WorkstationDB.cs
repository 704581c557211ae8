/*
 * Gives workstation clients fax lookups filtered by direction and by caller and callee numbers,
 * plus fax removal. Both go straight to the database through a new access per call, with no team
 * notification. It is exposed by reference over .NET Remoting with an infinite lease, and keeps an
 * OnProgress event wired to a private delegate.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Fax;
using PELDEBEX.ServerCluster.Workstation;

namespace PELDEBEX.ServerCluster.Application
{
    public class WorkstationDB : MarshalByRefObject, IWorkstationDB
    {
        #region Delegate

        /// <summary>
        /// Initialised to an empty delegate so it is never null. Only the OnProgress accessors use
        /// it.
        /// </summary>
        private ProgressEventDlg OnFileTransferred = delegate { };

        #endregion

        /// <summary>
        /// Read the fax item collection from DB
        /// </summary>
        /// <param name="from" >from caller</param>
        /// <param name="to"> to caller</param>
        /// <param name="direction">item direction</param>
        /// <returns>The fax item list</returns>
        public IList<Fax.Fax> ReadAll(ItemDirection direction, string from, string to)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                // Uses Workstation.FaxOps, a different class from the Fax.FaxOps used by
                // RemoveFax. The result is returned without LargeQuery handling.
                return Workstation.FaxOps.ReadAll(access, direction, from, to);
            }
        }

        public void RemoveFax(Guid faxId)
        {
            using (Access access = Access.NewAccess("PELDEBEXAppService"))
            {
                // Removes the fax through Fax.FaxOps only. Unlike the fax proxy's RemoveFaxItem,
                // it sends no team synchronisation.
                Fax.FaxOps.RemoveFax(access, faxId);
            }
        }

        /// <summary>
        /// 文件上传进度事件
        /// </summary>
        public event ProgressEventDlg OnProgress
        {
            // Handlers are chained onto OnFileTransferred. Removing the last one leaves the
            // initial empty delegate in place.
            add { OnFileTransferred += value; }
            remove
            {
                if (OnFileTransferred != null)
                    OnFileTransferred -= value;
            }
        }
            
        /// <summary>
        /// 取消fax文件上传
        /// </summary>
        public void CancelFileUpload()
        {
        }

        /// <summary>
        /// Null gives this Remoting object an infinite lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

    }
}
