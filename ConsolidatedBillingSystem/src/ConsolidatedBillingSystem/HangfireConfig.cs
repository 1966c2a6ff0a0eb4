/*
 * Sets up background job processing. ConfigureHangfire points Hangfire at SQL Server storage,
 * mounts its dashboard under /Pusher and starts a job server in the OWIN pipeline.
 * InitialiseService then registers five recurring jobs, each calling one ServiceScheduler method
 * on its own schedule. RecurringJob works against the storage that ConfigureHangfire sets
 * globally, so InitialiseService must run after it.
 */
using System;
using System.Web;
using Hangfire;
using Hangfire.Dashboard;
using Hangfire.SqlServer;
using Owin;
using ConsolidatedBillingSystem.Serivces;

namespace ConsolidatedBillingSystem
{
    public class HangfireConfig
    {
        public static void ConfigureHangfire(IAppBuilder app)
        {
            DashboardOptions dashboardOptions = new DashboardOptions
            {
                AppPath = VirtualPathUtility.ToAbsolute("~"),
                Authorization = new[] { new CustomAuthorizationFilter() },
                StatsPollingInterval = 30000,
            };


            // With QueuePollInterval at five minutes, a queued job can wait up to five minutes
            // before a worker picks it up.
            SqlServerStorageOptions sqlStorageOption = new SqlServerStorageOptions()
            {
                CommandBatchMaxTimeout = TimeSpan.FromMinutes(10),
                QueuePollInterval = TimeSpan.FromMinutes(5),
                UseRecommendedIsolationLevel = true,
                UsePageLocksOnDequeue = true,
                DisableGlobalLocks = true
            };
            GlobalConfiguration.Configuration.UseSqlServerStorage("HangfireConStr", sqlStorageOption);
            app.UseHangfireDashboard("/Pusher", dashboardOptions);
            app.UseHangfireServer();
        }
        public static void InitialiseService()
        {
            // Each id is removed and then added again, so every call registers the job afresh with
            // the method and schedule given here; each run builds a new ServiceScheduler.
            RecurringJob.RemoveIfExists("482cbab9d555-423abfe6c2c5b541276c");
            RecurringJob.AddOrUpdate("482cbab9d555-423abfe6c2c5b541276c", () => new ServiceScheduler().PushPayaAssReversalOnline(), Cron.Hourly);

            RecurringJob.RemoveIfExists("482cbab9d556-423abfe6c2c5b541276d");
            RecurringJob.AddOrUpdate("482cbab9d556-423abfe6c2c5b541276d", () => new ServiceScheduler().PushSelectMappedPayerOnline(), Cron.Hourly);

            RecurringJob.RemoveIfExists("480cbab9d556-423abfe6c2c5b541281e");
            RecurringJob.AddOrUpdate("480cbab9d556-423abfe6c2c5b541281e", () => new ServiceScheduler().PushApproveAssessment(), "*/15 * * * *");

            RecurringJob.RemoveIfExists("887cbab9d556-323abfe2c2c5b5412901");
            RecurringJob.AddOrUpdate("887cbab9d556-323abfe2c2c5b5412901", () => new ServiceScheduler().TriggerSelectSingleAssTransForPayment(), "*/30 * * * *");

            RecurringJob.RemoveIfExists("488pbab9d556-303abfe6c2c5b5412902");
            RecurringJob.AddOrUpdate("488pbab9d556-303abfe6c2c5b5412902", () => new ServiceScheduler().TriggerPaymentWithAsstFromCollection(), "*/10 * * * *");
        }

        public class CustomAuthorizationFilter : IDashboardAuthorizationFilter
        {
            public bool Authorize(DashboardContext context)
            {
                return true;
            }
        }
    }
}
