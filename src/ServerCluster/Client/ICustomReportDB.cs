/*
 * Builds the task report with latest activities as a request. The begin call returns a Guid id
 * that GetProgress and the end call take; the end call yields a list of report rows.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICustomReportDB
    {
        AsyncRequestProgress GetProgress(Guid requestId);
        Guid BeginCreateTaskWithLatestActivitiesReport();
        IList<TaskWithLatestActivitiesReport> EndCreateTaskWithLatestActivitiesReport(Guid requestId);
    }
}
