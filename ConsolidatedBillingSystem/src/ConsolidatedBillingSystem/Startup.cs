/*
 * OWIN startup: configures Hangfire on the app builder, then initialises its service.
 */
using Owin;

namespace ConsolidatedBillingSystem
{
    public class Startup
    {
        public void Configuration(IAppBuilder app)
        {
            HangfireConfig.ConfigureHangfire(app);
            HangfireConfig.InitialiseService();
        }
    }
}
