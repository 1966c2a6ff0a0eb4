// Stand-in for the OWIN hosting of Hangfire's dashboard (Hangfire.Core's net46 build talks to an
// OWIN environment): DashboardContext, DashboardRequest and DashboardResponse over System.Web's
// HttpContext, so the netstandard2.0 build's dashboard dispatchers can answer System.Web requests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Web;
using Hangfire;
using Hangfire.Dashboard;

namespace Owin
{
    internal sealed class SystemWebDashboardContext : DashboardContext
    {
        public SystemWebDashboardContext(JobStorage storage, DashboardOptions options, HttpContextBase httpContext, string pathBase, string path)
            : base(storage, options)
        {
            HttpContext = httpContext;
            Request = new SystemWebDashboardRequest(httpContext.Request, pathBase, path);
            Response = new SystemWebDashboardResponse(httpContext.Response);
        }

        public HttpContextBase HttpContext { get; }
    }

    internal sealed class SystemWebDashboardRequest : DashboardRequest
    {
        private readonly HttpRequestBase _request;

        public SystemWebDashboardRequest(HttpRequestBase request, string pathBase, string path)
        {
            _request = request;
            PathBase = pathBase;
            Path = path;
        }

        public override string Method => _request.HttpMethod;

        /// <summary>The path below the dashboard's mount point, starting with "/".</summary>
        public override string Path { get; }

        /// <summary>The absolute path of the mount point, e.g. "/Pusher" or "/app/Pusher".</summary>
        public override string PathBase { get; }

        public override string LocalIpAddress => _request.ServerVariables?["LOCAL_ADDR"];

        public override string RemoteIpAddress => _request.UserHostAddress;

        public override string GetQuery(string key) => _request.QueryString[key];

        public override Task<IList<string>> GetFormValuesAsync(string key)
        {
            IList<string> values = _request.Form.GetValues(key) ?? new string[0];
            return Task.FromResult(values);
        }
    }

    internal sealed class SystemWebDashboardResponse : DashboardResponse
    {
        private readonly HttpResponseBase _response;

        public SystemWebDashboardResponse(HttpResponseBase response)
        {
            _response = response;
        }

        public override string ContentType
        {
            get => _response.ContentType;
            set => _response.ContentType = value;
        }

        public override int StatusCode
        {
            get => _response.StatusCode;
            set => _response.StatusCode = value;
        }

        public override Stream Body => _response.OutputStream;

        public override void SetExpire(DateTimeOffset? value)
        {
            if (value.HasValue)
            {
                _response.Cache.SetCacheability(HttpCacheability.Public);
                _response.Cache.SetExpires(value.Value.UtcDateTime);
            }
            else
            {
                _response.Cache.SetCacheability(HttpCacheability.NoCache);
            }
        }

        public override Task WriteAsync(string text)
        {
            // Through the output stream, like Body, so text and embedded resources keep their order.
            var bytes = _response.ContentEncoding.GetBytes(text ?? string.Empty);
            return _response.OutputStream.WriteAsync(bytes, 0, bytes.Length);
        }
    }
}
