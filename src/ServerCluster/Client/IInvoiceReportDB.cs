/*
 * Builds a report as a request whose Guid id, returned by BeginCreateReport, is what GetProgress
 * and EndCreateReport take.
 */
using System;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceReportDB
    {
        AsyncRequestProgress GetProgress(Guid requestId);
        Guid BeginCreateReport();
        CustomReport EndCreateReport(Guid requestId);
    }
}
