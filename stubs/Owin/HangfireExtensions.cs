// Stand-in for Hangfire's OWIN glue (UseHangfireServer, UseHangfireDashboard), which only
// Hangfire.Core's net45/net46 builds carry and which need the Owin package that NuGet does not
// serve. These run over the netstandard2.0 build's own BackgroundJobServer and dashboard routes;
// OwinStartupModule serves the mounted dashboards from System.Web.
using System;
using Owin;

namespace Hangfire
{
    public static class AppBuilderExtensions
    {
        /// <summary>
        /// Starts a BackgroundJobServer on the current job storage (set it first, e.g. with
        /// UseSqlServerStorage). The server is disposed when the application domain unloads.
        /// </summary>
        public static IAppBuilder UseHangfireServer(this IAppBuilder builder, BackgroundJobServerOptions options = null)
        {
            var app = AsSystemWeb(builder);
            var server = new BackgroundJobServer(options ?? new BackgroundJobServerOptions(), JobStorage.Current);
            lock (app.Servers) app.Servers.Add(server);
            return builder;
        }

        /// <summary>
        /// Serves Hangfire's dashboard under <paramref name="pathMatch"/> (application-relative, e.g.
        /// "/Pusher") over the current job storage, after the options' authorization filters.
        /// </summary>
        public static IAppBuilder UseHangfireDashboard(this IAppBuilder builder, string pathMatch = "/hangfire", DashboardOptions options = null)
        {
            var app = AsSystemWeb(builder);
            if (pathMatch == null) throw new ArgumentNullException(nameof(pathMatch));
            pathMatch = "/" + pathMatch.Trim('/');
            if (pathMatch == "/") throw new ArgumentException("The dashboard needs a path of its own, such as \"/hangfire\".", nameof(pathMatch));
            app.Dashboards.Add(new DashboardMount(pathMatch, options ?? new DashboardOptions(), JobStorage.Current));
            return builder;
        }

        private static SystemWebAppBuilder AsSystemWeb(IAppBuilder builder)
        {
            if (builder == null) throw new ArgumentNullException(nameof(builder));
            return builder as SystemWebAppBuilder
                ?? throw new NotSupportedException("Only the builder that Owin.OwinStartupModule hands to Startup.Configuration is supported.");
        }
    }
}
