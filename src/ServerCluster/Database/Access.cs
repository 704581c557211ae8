/*
 * Wraps one PostgreSQL connection per unit of work. The connection opens lazily when a command
 * first needs it, and before the first connection to a given connection string in the process,
 * Database/schema.sql is run on a separate connection. Query, Execute and ExecuteScalar build
 * their commands through CreateCommand, which first closes any reader left by an earlier Query and
 * attaches the open transaction. A transaction starts with BeginTransaction and ends with commit
 * or rollback; Dispose rolls back a transaction that is still open and then closes the connection.
 * Connection strings come from App.config, from a raw string passed to NewAccess, or from a
 * built-in fallback.
 */
using System;
using System.Collections.Concurrent;
using System.Configuration;
using System.Data;
using System.IO;
using System.Reflection;
using Microsoft.Extensions.Logging;
using Npgsql;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// A unit of work on the PostgreSQL database: one connection (opened on first use), at most one
    /// transaction, and the reader of the last query (<see cref="AccessConnection.ADOReader"/>).
    /// </summary>
    public class Access : IDisposable
    {
        /// <summary>The name of the default connection string in App.config.</summary>
        public const string DefaultConnectionName = "PELDEBEX";

        /// <summary>
        /// Used when App.config has no usable "PELDEBEX" entry; ReadConfiguredConnectionString
        /// decides what counts as usable.
        /// </summary>
        private const string FallbackConnectionString = "Host=127.0.0.1;Database=peldebex;Username=peldebex;Password=peldebex";
        private const string SchemaFileName = "schema.sql";

        private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// Connection strings for which EnsureSchema has finished, including runs that found no
        /// script file. The key is the exact string, so two spellings of one database each run the
        /// script once.
        /// </summary>
        private static readonly ConcurrentDictionary<string, bool> PreparedDatabases = new ConcurrentDictionary<string, bool>();
        /// <summary>
        /// Serializes schema runs across threads, so each string gets one script execution even
        /// when many accesses open at the same time.
        /// </summary>
        private static readonly object SchemaLock = new object();
        /// <summary>
        /// The cached default; it is null until ConnectionString is first read, or after
        /// ConnectionString is set to null.
        /// </summary>
        private static string _connectionString;

        /// <summary>
        /// Fixed at construction, so a later change of ConnectionString does not move an existing
        /// access.
        /// </summary>
        private readonly string _connectionStringInUse;
        private NpgsqlConnection _connection;
        private AccessConnection _accessConnection;
        private NpgsqlTransaction _transaction;
        /// <summary>
        /// The command and reader of the last Query, kept so CloseReader can dispose both before
        /// the next command runs.
        /// </summary>
        private NpgsqlCommand _readerCommand;
        private NpgsqlDataReader _reader;
        private bool _disposed;

        static Access()
        {
            // Npgsql reads this AppContext switch, so it is set in the static constructor, which
            // runs before this class opens any connection.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
        }

        /// <summary>
        /// Instances come only from the NewAccess overloads. Nothing is opened here, so creating an
        /// Access costs no round trip to the database.
        /// </summary>
        private Access(string connectionString)
        {
            _connectionStringInUse = connectionString;
        }

        /// <summary>
        /// The default connection string: App.config connection string "PELDEBEX" unless set.
        /// </summary>
        public static string ConnectionString
        {
            get
            {
                // Resolved on first read and then cached. A "PELDEBEX" entry that is missing,
                // blank or uses the System.Data.SqlClient provider yields the fallback instead.
                return _connectionString ?? (_connectionString = ReadConfiguredConnectionString(DefaultConnectionName) ?? FallbackConnectionString);
            }
            set
            {
                // Affects only accesses created afterwards; setting null makes the next read
                // resolve from App.config again.
                _connectionString = value;
            }
        }

        /// <summary>The connection of this access (opened on first use).</summary>
        public AccessConnection Connection
        {
            get
            {
                // Opening here guarantees _accessConnection is set, so even reading this property
                // may run the schema script or throw ObjectDisposedException.
                Open();
                return _accessConnection;
            }
        }

        public static Access NewAccess()
        {
            return new Access(ConnectionString);
        }

        /// <summary>
        /// An access on the connection string of that name in App.config, or on the given connection string,
        /// else on the default connection.
        /// </summary>
        public static Access NewAccess(string name)
        {
            return new Access(ResolveConnectionString(name));
        }

        /// <summary>An access on the default connection.</summary>
        public static Access NewAccess(int connectionId)
        {
            return new Access(ConnectionString);
        }

        /// <summary>An access on the default connection.</summary>
        public static Access NewAccess(AccessType accessType)
        {
            return new Access(ConnectionString);
        }

        public void BeginTransaction()
        {
            BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public void BeginTransaction(IsolationLevel isolationLevel)
        {
            // Npgsql allows one active reader per connection, so a reader left by Query is closed
            // before the transaction starts and can no longer be used.
            CloseReader();
            _transaction = Open().BeginTransaction(ToDataIsolationLevel(isolationLevel));
            // Mirrored on AccessConnection so that code holding only Connection can see the
            // transaction.
            _accessConnection.Transaction = _transaction;
        }

        public void CommitTransaction()
        {
            // With no transaction this does nothing, so callers may commit without tracking
            // whether one was begun.
            if (_transaction == null)
            {
                return;
            }

            CloseReader();
            try
            {
                _transaction.Commit();
            }
            finally
            {
                // Runs even when Commit throws, so the failed transaction is disposed and a new
                // one can begin on this access.
                EndTransaction();
            }
        }

        public void RollbackTransaction()
        {
            if (_transaction == null)
            {
                return;
            }

            CloseReader();
            try
            {
                _transaction.Rollback();
            }
            finally
            {
                // As in CommitTransaction, the transaction is cleared even if Rollback throws.
                EndTransaction();
            }
        }

        /// <summary>
        /// Runs a query and leaves its reader in <see cref="AccessConnection.ADOReader"/>.
        /// </summary>
        public void Query(string sql, Parameters parameters, int timeout)
        {
            NpgsqlCommand command = CreateCommand(sql, parameters, timeout);
            try
            {
                // The reader stays open after this returns. The next CreateCommand,
                // BeginTransaction, commit, rollback or Dispose closes it, so read it fully before
                // running another statement on this access.
                _reader = command.ExecuteReader();
                _readerCommand = command;
                _accessConnection.ADOReader = _reader;
            }
            catch
            {
                // The command is disposed here only on failure; on success _readerCommand owns it
                // until CloseReader runs.
                command.Dispose();
                throw;
            }
        }

        /// <summary>Runs a statement; returns the number of rows it affected.</summary>
        public int Execute(string sql, Parameters parameters, int timeout = 30)
        {
            using (NpgsqlCommand command = CreateCommand(sql, parameters, timeout))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>Runs a query; returns the first column of the first row (null when none or NULL).</summary>
        public object ExecuteScalar(string sql, Parameters parameters, int timeout = 30)
        {
            using (NpgsqlCommand command = CreateCommand(sql, parameters, timeout))
            {
                object value = command.ExecuteScalar();
                // SQL NULL arrives as DBNull and is turned into null, so a caller cannot tell a
                // NULL value from no row.
                return value == DBNull.Value ? null : value;
            }
        }

        public void Dispose()
        {
            // Repeated Dispose calls do nothing.
            if (_disposed)
            {
                return;
            }

            _disposed = true;
            try
            {
                CloseReader();
                if (_transaction != null)
                {
                    try
                    {
                        _transaction.Rollback();
                    }
                    catch (Exception ex)
                    {
                        // The failure is logged rather than thrown, so Dispose still ends the
                        // transaction and closes the connection.
                        Logger.LogWarning(ex, "Rolling back an unfinished transaction failed.");
                    }

                    EndTransaction();
                }
            }
            finally
            {
                // This is in finally so the connection is released even if closing the reader
                // throws; disposing an Npgsql connection returns it to the pool.
                _connection?.Dispose();
                _connection = null;
            }
        }

        internal NpgsqlCommand CreateCommand(string sql, Parameters parameters, int timeout)
        {
            // A disposed access throws here rather than reopening a connection that nothing would
            // close.
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(Access));
            }

            // Creating any command invalidates the reader of an earlier Query on this access.
            CloseReader();
            // The command joins the open transaction, if any. For the timeout, -1 becomes 30
            // seconds, while 0 is passed on unchanged and Npgsql then waits without limit.
            var command = new NpgsqlCommand(sql, Open(), _transaction)
            {
                CommandTimeout = timeout >= 0 ? timeout : 30
            };
            // Null parameters are allowed for statements that have no placeholders.
            if (parameters != null)
            {
                foreach (var parameter in parameters)
                {
                    command.Parameters.Add(ToNpgsqlParameter(parameter.Key, parameter.Value));
                }
            }

            return command;
        }

        /// <summary>
        /// Opens a separate connection outside any Access and its transaction; the caller owns it
        /// and must dispose it.
        /// </summary>
        internal static NpgsqlConnection OpenMaintenanceConnection(string connectionString)
        {
            var connection = new NpgsqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        internal static string ResolveConnectionString(string name)
        {
            // Null, blank, or "PELDEBEX" in any letter case all mean the default connection
            // string.
            if (string.IsNullOrWhiteSpace(name) || string.Equals(name, DefaultConnectionName, StringComparison.OrdinalIgnoreCase))
            {
                return ConnectionString;
            }

            string configured = ReadConfiguredConnectionString(name);
            if (configured != null)
            {
                return configured;
            }

            // For example, "Host=db;Database=x" is not a configured name but contains '=', so it
            // is used as given; "Archive", with no entry and no '=', falls back to the default.
            return name.Contains("=") ? name : ConnectionString;
        }

        internal string ConnectionStringInUse => _connectionStringInUse;

        private NpgsqlConnection Open()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(Access));
            }

            // If connection.Open throws, _connection stays null, so the next call tries again.
            if (_connection == null)
            {
                // The schema script runs before this connection opens, so the tables exist before
                // the first command.
                EnsureSchema(_connectionStringInUse);
                var connection = new NpgsqlConnection(_connectionStringInUse);
                connection.Open();
                _connection = connection;
                _accessConnection = new AccessConnection(connection);
            }

            return _connection;
        }

        private void CloseReader()
        {
            if (_reader != null)
            {
                _reader.Dispose();
                _reader = null;
            }

            if (_readerCommand != null)
            {
                _readerCommand.Dispose();
                _readerCommand = null;
            }

            if (_accessConnection != null)
            {
                _accessConnection.ADOReader = null;
            }
        }

        private void EndTransaction()
        {
            // Shared by commit, rollback and Dispose; it also clears the copy held on
            // AccessConnection.
            _transaction?.Dispose();
            _transaction = null;
            if (_accessConnection != null)
            {
                _accessConnection.Transaction = null;
            }
        }

        private static NpgsqlParameter ToNpgsqlParameter(string name, object value)
        {
            // A ready NpgsqlParameter, for example one with an explicit NpgsqlDbType, is used as
            // it is and only renamed to the key, so the caller's own object is changed.
            if (value is NpgsqlParameter given)
            {
                given.ParameterName = name;
                return given;
            }

            return new NpgsqlParameter(name, ToDbValue(value));
        }

        internal static object ToDbValue(object value)
        {
            switch (value)
            {
                // Null must become DBNull.Value for Npgsql to send SQL NULL.
                case null:
                    return DBNull.Value;
                // Enums go in as their int value, e.g. MSWordTemplateType.None as 0; an enum value
                // outside the int range throws OverflowException.
                case System.Enum e:
                    return Convert.ToInt32(e);
                // The Kind is reset to Unspecified, so 12:00 UTC and 12:00 local reach Npgsql as
                // the same value.
                case DateTime dateTime:
                    return DateTime.SpecifyKind(dateTime, DateTimeKind.Unspecified);
                default:
                    return value;
            }
        }

        private static System.Data.IsolationLevel ToDataIsolationLevel(IsolationLevel isolationLevel)
        {
            // Snapshot has no level of its own in PostgreSQL and maps to RepeatableRead; any level
            // not listed becomes ReadCommitted.
            switch (isolationLevel)
            {
                case IsolationLevel.ReadUncommitted:
                    return System.Data.IsolationLevel.ReadUncommitted;
                case IsolationLevel.RepeatableRead:
                case IsolationLevel.Snapshot:
                    return System.Data.IsolationLevel.RepeatableRead;
                case IsolationLevel.Serializable:
                    return System.Data.IsolationLevel.Serializable;
                default:
                    return System.Data.IsolationLevel.ReadCommitted;
            }
        }

        private static string ReadConfiguredConnectionString(string name)
        {
            try
            {
                ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
                // Missing, blank and System.Data.SqlClient entries count as not configured, so
                // they never reach Npgsql.
                if (settings == null || string.IsNullOrWhiteSpace(settings.ConnectionString)
                    || string.Equals(settings.ProviderName, "System.Data.SqlClient", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }

                return settings.ConnectionString;
            }
            catch (ConfigurationErrorsException ex)
            {
                // A configuration file that cannot be read is logged and treated as having no
                // entry, so the fallback is used.
                Logger.LogWarning(ex, "The connection strings of the configuration file cannot be read.");
                return null;
            }
        }

        /// <summary>
        /// Applies Database/schema.sql (idempotent) once per process and database.
        /// </summary>
        private static void EnsureSchema(string connectionString)
        {
            // A fast path without the lock for strings already prepared; the check is repeated
            // inside the lock because another thread may have finished in the meantime.
            if (PreparedDatabases.ContainsKey(connectionString))
            {
                return;
            }

            lock (SchemaLock)
            {
                if (PreparedDatabases.ContainsKey(connectionString))
                {
                    return;
                }

                string script = ReadSchemaScript();
                if (script != null)
                {
                    // Runs on a maintenance connection, outside any transaction of the caller,
                    // with 300 seconds allowed for the whole script.
                    using (NpgsqlConnection connection = OpenMaintenanceConnection(connectionString))
                    using (var command = new NpgsqlCommand(script, connection) { CommandTimeout = 300 })
                    {
                        command.ExecuteNonQuery();
                        Logger.LogInformation("The database schema script was applied to {Database}.", connection.Database);
                    }
                }

                // Marked even when no script was found, so the missing-file warning appears once
                // per string. A failing script throws before this line, and the next first
                // connection tries it again.
                PreparedDatabases[connectionString] = true;
            }
        }

        private static string ReadSchemaScript()
        {
            // The base directory is searched before the assembly's directory, and the first
            // Database/schema.sql found is used.
            string[] directories =
            {
                AppDomain.CurrentDomain.BaseDirectory,
                Path.GetDirectoryName(typeof(Access).Assembly.Location) ?? string.Empty
            };
            foreach (string directory in directories)
            {
                string path = Path.Combine(directory, "Database", SchemaFileName);
                if (File.Exists(path))
                {
                    return File.ReadAllText(path);
                }
            }

            Logger.LogWarning("The database schema script Database/{File} was not found next to the program.", SchemaFileName);
            return null;
        }
    }
}
