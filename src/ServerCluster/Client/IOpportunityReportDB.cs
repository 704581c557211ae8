/*
 * Builds a custom opportunity report in steps: BeginCreateReport returns a request id, which
 * GetProgress and EndCreateReport then take.
 */
using System;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOpportunityReportDB
    {
        AsyncRequestProgress GetProgress(Guid requestId);
        /// <summary>
        /// Each of the four date bounds is nullable and limits either the modified-on range or the
        /// expiry range.
        /// </summary>
        Guid BeginCreateReport(DateTime? modifiedOnFrom, DateTime? modifiedOnTo, DateTime? expiryDateFrom, DateTime? expiryDateTo);
        CustomReport EndCreateReport(Guid requestId);
    }
}
