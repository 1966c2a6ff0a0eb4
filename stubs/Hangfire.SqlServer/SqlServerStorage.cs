// Stand-in for Hangfire.SqlServer (UseSqlServerStorage, SqlServerStorageOptions).
//
// Why: the real Hangfire.SqlServer keeps jobs in its own HangFire.* tables through T-SQL of its
// own (sp_getapplock, MERGE, OUTPUT, READPAST/UPDLOCK hints, schema migrations) that this project's
// SQL Server stand-in (MariaDB behind a TDS proxy, which rewrites only the T-SQL the project's own
// code uses) cannot run. So the storage is handed on to the served Hangfire.InMemory: jobs run the
// same way in this process, but are not kept across restarts. The connection string name is still
// checked as the real storage checks it, so a missing "HangfireConStr" shows up here too.
using System;
using System.Configuration;
using Hangfire.InMemory;
using Hangfire.SqlServer;

namespace Hangfire.SqlServer
{
    /// <summary>The options the project sets. The in-memory storage needs none of them.</summary>
    public class SqlServerStorageOptions
    {
        public TimeSpan? CommandBatchMaxTimeout { get; set; }
        public TimeSpan QueuePollInterval { get; set; } = TimeSpan.FromSeconds(15);
        public bool UseRecommendedIsolationLevel { get; set; } = true;
        public bool UsePageLocksOnDequeue { get; set; }
        public bool DisableGlobalLocks { get; set; }
    }
}

namespace Hangfire
{
    public static class SqlServerStorageExtensions
    {
        /// <summary>
        /// Sets the current job storage. <paramref name="nameOrConnectionString"/> is a connection string
        /// or the name of one in the configuration's connectionStrings; the jobs go to
        /// Hangfire.InMemory (see the top of this file).
        /// </summary>
        public static IGlobalConfiguration<InMemoryStorage> UseSqlServerStorage(
            this IGlobalConfiguration configuration, string nameOrConnectionString, SqlServerStorageOptions options = null)
        {
            if (configuration == null) throw new ArgumentNullException(nameof(configuration));
            if (nameOrConnectionString == null) throw new ArgumentNullException(nameof(nameOrConnectionString));
            bool isConnectionString = nameOrConnectionString.Contains(";") || nameOrConnectionString.Contains("=");
            if (!isConnectionString && ConfigurationManager.ConnectionStrings[nameOrConnectionString] == null)
                throw new ArgumentException($"Could not find connection string with name '{nameOrConnectionString}' in application config file");

            return configuration.UseInMemoryStorage(new InMemoryStorageOptions());
        }
    }
}
