// Stand-in for the Owin package's IAppBuilder (not served by NuGet). The project only hands the
// builder to Startup.Configuration and to the Hangfire extension methods in HangfireExtensions.cs,
// so the builder carries no middleware pipeline: just its properties and what those methods mount.
using System;
using System.Collections.Generic;
using Hangfire;

namespace Owin
{
    public interface IAppBuilder
    {
        IDictionary<string, object> Properties { get; }
    }

    /// <summary>The builder that <see cref="OwinStartupModule"/> hands to the start-up class.</summary>
    internal sealed class SystemWebAppBuilder : IAppBuilder
    {
        public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>(StringComparer.Ordinal);

        /// <summary>Dashboards mounted with UseHangfireDashboard, served by the module.</summary>
        public List<DashboardMount> Dashboards { get; } = new List<DashboardMount>();

        /// <summary>Servers started with UseHangfireServer, disposed when the application stops.</summary>
        public List<BackgroundJobServer> Servers { get; } = new List<BackgroundJobServer>();
    }

    internal sealed class DashboardMount
    {
        public DashboardMount(string pathMatch, DashboardOptions options, JobStorage storage)
        {
            PathMatch = pathMatch;
            Options = options;
            Storage = storage;
        }

        /// <summary>Application-relative path such as "/Pusher", without a trailing slash.</summary>
        public string PathMatch { get; }

        public DashboardOptions Options { get; }

        public JobStorage Storage { get; }
    }
}
