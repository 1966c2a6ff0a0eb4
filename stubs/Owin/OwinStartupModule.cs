// Stand-in for Katana's System.Web host (Microsoft.Owin.Host.SystemWeb, which needs the Owin
// package that NuGet does not serve): an IHttpModule, registered in Web.config, that runs the
// application's OWIN start-up class once when the application starts and then serves the Hangfire
// dashboards that the start-up mounted with UseHangfireDashboard.
//
// The start-up class is the one the appSetting "owin:appStartup" names ("Namespace.Type" or
// "Namespace.Type, Assembly"), else the class "<AssemblyName>.Startup" of a loaded assembly, as
// OWIN's own convention finds it; the appSetting "owin:AutomaticAppStartup" = "false" turns the
// start-up off. Its public Configuration(IAppBuilder) method is called, static or on a new instance.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;
using System.Web;
using System.Web.Compilation;
using Hangfire;
using Hangfire.Dashboard;

namespace Owin
{
    /// <summary>
    /// Unlike Katana's System.Web host, this module runs no OWIN middleware pipeline: it only
    /// serves the Hangfire dashboards that start-up mounted. Its start-up lookup never reads the
    /// OwinStartup assembly attribute.
    /// </summary>
    public sealed class OwinStartupModule : IHttpModule
    {
        private static readonly object Gate = new object();
        private static SystemWebAppBuilder _builder;
        private static Exception _startupError;

        public void Init(HttpApplication application)
        {
            var builder = EnsureStarted();
            if (builder.Dashboards.Count == 0) return;

            // After authentication and URL authorization, as OWIN middleware runs under System.Web, so
            // the dashboard's filters see the signed-in user.
            var helper = new EventHandlerTaskAsyncHelper((sender, e) => ServeDashboardsAsync((HttpApplication)sender, builder));
            application.AddOnPostAuthorizeRequestAsync(helper.BeginEventHandler, helper.EndEventHandler);
        }

        public void Dispose()
        {
        }

        private static SystemWebAppBuilder EnsureStarted()
        {
            lock (Gate)
            {
                if (_builder != null) return _builder;
                if (_startupError != null) throw new InvalidOperationException("The OWIN start-up failed: " + _startupError.Message, _startupError);

                var builder = new SystemWebAppBuilder();
                builder.Properties["host.AppName"] = System.Web.Hosting.HostingEnvironment.SiteName;
                AppDomain.CurrentDomain.DomainUnload += (s, e) => StopServers(builder);
                try
                {
                    if (!string.Equals(ConfigurationManager.AppSettings["owin:AutomaticAppStartup"], "false", StringComparison.OrdinalIgnoreCase))
                        RunStartup(builder);
                }
                catch (Exception ex)
                {
                    _startupError = ex;
                    StopServers(builder);
                    throw;
                }

                _builder = builder;
                return builder;
            }
        }

        private static void RunStartup(IAppBuilder builder)
        {
            var startupType = FindStartupType();
            var configuration = startupType.GetMethod("Configuration", BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static, null, new[] { typeof(IAppBuilder) }, null)
                ?? throw new MissingMethodException(startupType.FullName, "Configuration(IAppBuilder)");
            var instance = configuration.IsStatic ? null : Activator.CreateInstance(startupType);
            try
            {
                configuration.Invoke(instance, new object[] { builder });
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
            }
        }

        private static Type FindStartupType()
        {
            var assemblies = LoadedAssemblies();
            string named = ConfigurationManager.AppSettings["owin:appStartup"];
            if (!string.IsNullOrWhiteSpace(named))
            {
                named = named.Trim();
                var type = Type.GetType(named, false)
                    ?? assemblies.Select(a => a.GetType(named, false)).FirstOrDefault(t => t != null);
                return type ?? throw new EntryPointNotFoundException("The OWIN start-up class '" + named + "' named by the appSetting owin:appStartup was not found.");
            }

            foreach (var assembly in assemblies)
            {
                var type = assembly.GetType(assembly.GetName().Name + ".Startup", false);
                if (type != null && type.GetMethod("Configuration", new[] { typeof(IAppBuilder) }) != null) return type;
            }
            throw new EntryPointNotFoundException("No OWIN start-up class was found: no loaded assembly has a class <AssemblyName>.Startup with Configuration(IAppBuilder), and no appSetting owin:appStartup names one.");
        }

        private static List<Assembly> LoadedAssemblies()
        {
            var result = new List<Assembly>();
            try
            {
                foreach (Assembly assembly in (ICollection)BuildManager.GetReferencedAssemblies()) result.Add(assembly);
            }
            catch (Exception)
            {
                // Not under ASP.NET (BuildManager is unavailable): the app domain's assemblies do.
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                if (!result.Contains(assembly)) result.Add(assembly);
            return result.Where(a => !a.IsDynamic).ToList();
        }

        private static void StopServers(SystemWebAppBuilder builder)
        {
            BackgroundJobServer[] servers;
            lock (builder.Servers)
            {
                servers = builder.Servers.ToArray();
                builder.Servers.Clear();
            }
            foreach (var server in servers) server.SendStop();
            foreach (var server in servers) server.Dispose();
        }

        private static async Task ServeDashboardsAsync(HttpApplication application, SystemWebAppBuilder builder)
        {
            var context = application.Context;
            string appPath = (context.Request.ApplicationPath ?? "/").TrimEnd('/');
            string path = context.Request.Path ?? string.Empty;
            if (!path.StartsWith(appPath, StringComparison.OrdinalIgnoreCase)) return;
            string relative = path.Substring(appPath.Length);

            foreach (var mount in builder.Dashboards)
            {
                if (!relative.Equals(mount.PathMatch, StringComparison.OrdinalIgnoreCase)
                    && !relative.StartsWith(mount.PathMatch + "/", StringComparison.OrdinalIgnoreCase)) continue;

                string below = relative.Substring(mount.PathMatch.Length);
                await ServeDashboardAsync(mount, new HttpContextWrapper(context), appPath + mount.PathMatch, below.Length == 0 ? "/" : below).ConfigureAwait(false);
                application.CompleteRequest();
                return;
            }
        }

        private static async Task ServeDashboardAsync(DashboardMount mount, HttpContextBase httpContext, string pathBase, string path)
        {
            var context = new SystemWebDashboardContext(mount.Storage, mount.Options, httpContext, pathBase, path);
            var found = DashboardRoutes.Routes.FindDispatcher(path);
            // Any path under the mount that matches no dashboard route gets a 404 here, and the
            // request ends. Hangfire's OWIN dashboard middleware instead passes such a request on
            // to the next middleware.
            if (found == null)
            {
                httpContext.Response.StatusCode = 404;
                return;
            }

            foreach (var filter in mount.Options.Authorization ?? Enumerable.Empty<IDashboardAuthorizationFilter>())
            {
                if (!filter.Authorize(context))
                {
                    Deny(httpContext);
                    return;
                }
            }
            foreach (var filter in mount.Options.AsyncAuthorization ?? Enumerable.Empty<IDashboardAsyncAuthorizationFilter>())
            {
                if (!await filter.AuthorizeAsync(context).ConfigureAwait(false))
                {
                    Deny(httpContext);
                    return;
                }
            }

            context.UriMatch = found.Item2;
            await found.Item1.Dispatch(context).ConfigureAwait(false);
        }

        private static void Deny(HttpContextBase httpContext)
        {
            bool signedIn = httpContext.User?.Identity?.IsAuthenticated == true;
            httpContext.Response.StatusCode = signedIn ? 403 : 401;
        }
    }
}
