using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// Named parameters of a SQL statement (<c>new Parameters { { "@Id", id } }</c>); names may keep their @ prefix.
    /// </summary>
    public class Parameters : Dictionary<string, object>
    {
        public Parameters() : base(StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
