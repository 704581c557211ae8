/*
 * Exposes email capture storage to remote callers by passing each request to one of two injected
 * data access objects: captures are synced and listed through one, and folders are looked up by
 * address and name through the other. Returning null from InitializeLifetimeService gives the
 * remoted instance no lease, so it is not reclaimed by lease expiry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Remoting;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Email.Capture;
using System.Runtime.CompilerServices;

namespace PELDEBEX.ServerCluster.Application
{
    public class EmailCaptureDB : MarshalByRefObject, IEmailCaptureDB
    {
        private readonly IEmailCaptureFolderDao _emailCaptureFolderDao;
        private readonly IEmailCaptureDao _emailCaptureDao;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmailCaptureDB(IEmailCaptureFolderDao emailCaptureFolderDao, IEmailCaptureDao emailCaptureDao)
        {
            _emailCaptureFolderDao = emailCaptureFolderDao;
            _emailCaptureDao = emailCaptureDao;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Sync(IList<EmailCapture> emailCaptures)
        {
            _emailCaptureDao.Sync(emailCaptures);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IList<EmailCapture> LoadAllEmailCapture(Guid emailCaptureFolderId)
        {
            // LoadAll returns a keyed collection; only its values are copied into a new list, so
            // callers get no keys.
            return _emailCaptureDao.LoadAll(emailCaptureFolderId,false).Values.ToList();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EmailCaptureFolder LoadEmailCaptureFolder(string emailAddress, string folderName)
        {
            return _emailCaptureFolderDao.Get(emailAddress, folderName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
