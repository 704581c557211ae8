/*
 * Stores Reporting records: save, read by id, read all, delete by id, and an update that returns
 * the record.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IReportingDB
    {
        Reporting.Reporting Save(Reporting.Reporting reporting);
        Reporting.Reporting Read(Guid id);
        IList<Reporting.Reporting> ReadAll();
        void Delete(Guid id);
        Reporting.Reporting Update(Reporting.Reporting reporting);
    }
}
