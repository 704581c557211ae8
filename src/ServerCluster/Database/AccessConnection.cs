using System.Data;
using Npgsql;

namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// The connection state of an <see cref="Access"/>: the reader left by the last <see cref="Access.Query"/>.
    /// </summary>
    public class AccessConnection
    {
        internal AccessConnection(NpgsqlConnection connection)
        {
            DbConnection = connection;
        }

        /// <summary>The reader of the last query; the caller reads and disposes it.</summary>
        public IDataReader ADOReader { get; internal set; }

        public NpgsqlConnection DbConnection { get; }

        public NpgsqlTransaction Transaction { get; internal set; }
    }
}
