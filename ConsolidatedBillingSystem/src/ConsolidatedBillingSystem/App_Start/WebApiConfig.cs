/*
 * Sets up ASP.NET Web API at startup. It enables CORS, makes the JSON formatter ignore reference
 * loops instead of throwing on cyclic object graphs, and maps attribute routes.
 */
using Newtonsoft.Json;
using System.Web.Http;
namespace ConsolidatedBillingSystem.App_Start
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            EnableCrossSiteRequests(config);
            config.Formatters.JsonFormatter.SerializerSettings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };
            // Web API routes
            config.MapHttpAttributeRoutes();

            // This conventional route is registered after attribute routes. A request such as
            // api/Payments/5 passes 5 as id, and api/Payments alone leaves id unset.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
        }
        private static void EnableCrossSiteRequests(HttpConfiguration config)
        {
            config.EnableCors();
        }
    }
}
