/*
 * Prepares the shared state for the "Server" test collection. It drops and recreates the test
 * database over an admin connection, taken from PELDEBEX_TEST_ADMIN or a local default. It then
 * points Access at that database before loading the Spring context. xUnit builds one fixture per
 * collection, so every class joined to it shares this database and context.
 */
using System;
using Npgsql;
using PELDEBEX.ServerCluster.Database;
using Spring.Context;
using Spring.Context.Support;
using Xunit;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>A fresh database peldebex_test and the object context from the shipped objects.xml.</summary>
    public class ServerFixture
    {
        public const string Database = "peldebex_test";

        public ServerFixture()
        {
            var admin = Environment.GetEnvironmentVariable("PELDEBEX_TEST_ADMIN")
                ?? "Host=127.0.0.1;Port=5432;Database=postgres;Username=peldebex;Password=peldebex";
            using (var connection = new NpgsqlConnection(admin))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(
                    "DROP DATABASE IF EXISTS " + Database + " WITH (FORCE); CREATE DATABASE " + Database, connection))
                {
                    command.ExecuteNonQuery();
                }
            }
            // Reuses the admin settings with only the database name swapped, so host and
            // credentials stay the same.
            Access.ConnectionString = new NpgsqlConnectionStringBuilder(admin) { Database = Database }.ConnectionString;
            Context = ContextRegistry.GetContext();
        }

        public IApplicationContext Context { get; }
    }

    [CollectionDefinition("Server")]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
