/*
 * Marks SMS messages as read: it loads the rows whose ids are in the list and updates each one
 * separately on one access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The messages of SMS threads.</summary>
    public class SMSDetailService : ObjectService<SMSDetail>, ISMSDetailService
    {
        public void MarkAsRead(IList<Guid> ids)
        {
            using (var access = Access.NewAccess())
            {
                // Ids that match no row are ignored; an empty list updates nothing.
                foreach (var detail in EntityDao<SMSDetail>.LoadWhere(access, "Id = ANY(@ids)", new Parameters { { "@ids", ids.ToArray() } }))
                {
                    detail.IsRead = true;
                    EntityDao<SMSDetail>.Update(access, detail);
                }
            }
        }
    }
}
