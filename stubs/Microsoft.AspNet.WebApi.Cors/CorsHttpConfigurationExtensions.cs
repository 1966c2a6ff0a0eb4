// Stand-in for Microsoft.AspNet.WebApi.Cors (System.Web.Http.Cors), whose package this build does
// not use: only HttpConfiguration.EnableCors(), which here registers a message handler that lets
// any origin call the Web API. A preflight OPTIONS request (one with an Origin and an
// Access-Control-Request-Method header) is answered at once with 200 and the allow headers; any
// other request that carries an Origin header gets Access-Control-Allow-Origin on its answer, unless
// the System.Web response already carries one.
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace System.Web.Http
{
    /// <summary>
    /// CORS set-up of the Web API configuration.
    /// </summary>
    public static class CorsHttpConfigurationExtensions
    {
        /// <summary>
        /// Lets cross-origin requests reach the Web API.
        /// </summary>
        public static void EnableCors(this HttpConfiguration httpConfiguration)
        {
            if (httpConfiguration == null)
            {
                throw new ArgumentNullException(nameof(httpConfiguration));
            }

            if (!httpConfiguration.MessageHandlers.OfType<CorsMessageHandler>().Any())
            {
                httpConfiguration.MessageHandlers.Add(new CorsMessageHandler());
            }
        }
    }

    /// <summary>
    /// Answers CORS preflight requests and marks cross-origin answers as allowed.
    /// </summary>
    public class CorsMessageHandler : DelegatingHandler
    {
        private const string Origin = "Origin";
        private const string RequestMethod = "Access-Control-Request-Method";
        private const string RequestHeaders = "Access-Control-Request-Headers";
        private const string AllowOrigin = "Access-Control-Allow-Origin";
        private const string AllowMethods = "Access-Control-Allow-Methods";
        private const string AllowHeaders = "Access-Control-Allow-Headers";

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var origin = request.Headers.Contains(Origin) ? request.Headers.GetValues(Origin).FirstOrDefault() : null;
            if (string.IsNullOrEmpty(origin))
            {
                return await base.SendAsync(request, cancellationToken);
            }

            if (request.Method == HttpMethod.Options && request.Headers.Contains(RequestMethod))
            {
                var preflight = request.CreateResponse(HttpStatusCode.OK);
                preflight.Headers.Add(AllowOrigin, origin);
                preflight.Headers.Add(AllowMethods, request.Headers.GetValues(RequestMethod).FirstOrDefault());
                if (request.Headers.Contains(RequestHeaders))
                {
                    preflight.Headers.Add(AllowHeaders, string.Join(",", request.Headers.GetValues(RequestHeaders)));
                }

                return preflight;
            }

            var response = await base.SendAsync(request, cancellationToken);
            // Not twice: the web application may have set it on the System.Web response already.
            if (!response.Headers.Contains(AllowOrigin) && HttpContext.Current?.Response.Headers[AllowOrigin] == null)
            {
                response.Headers.Add(AllowOrigin, origin);
            }

            return response;
        }
    }
}
