using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Reporting
{
    /// <summary>Data access for the saved report definitions.</summary>
    public static class ReportingOps
    {
        public static Reporting Insert(Access access, Reporting reporting)
        {
            throw new NotImplementedException();
        }

        public static Reporting Read(Access access, Guid id)
        {
            throw new NotImplementedException();
        }

        public static IList<Reporting> ReadAll(Access access)
        {
            throw new NotImplementedException();
        }

        public static void Delete(Access access, Guid id)
        {
            throw new NotImplementedException();
        }

        public static Reporting Update(Access access, Reporting reporting)
        {
            throw new NotImplementedException();
        }
    }
}
