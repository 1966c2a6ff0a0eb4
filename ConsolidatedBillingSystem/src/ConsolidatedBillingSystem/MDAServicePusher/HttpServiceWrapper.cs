using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Newtonsoft.Json;

namespace ConsolidatedBillingSystem.MDAServicePusher
{
    /// <summary>
    /// JSON over HTTP to one outside service (the base URL comes from appSettings, e.g.
    /// Global.Configs.ZaldetorWebUrl); paths such as "api/Harmonized/2020/1" are relative to it.
    /// Calls are synchronous: the pages and the Hangfire jobs wait for the answer.
    /// </summary>
    public class HttpServiceWrapper
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly string _baseUrl;
        private readonly string _userName;
        private readonly string _password;

        /// <summary>
        /// A wrapper for the service at <paramref name="baseUrl"/>, without credentials.
        /// </summary>
        public HttpServiceWrapper(string baseUrl)
            : this(baseUrl, null, null)
        {
        }

        /// <summary>
        /// A wrapper that sends Basic credentials with each request when <paramref name="userName"/>
        /// is given; null user name and password send none.
        /// </summary>
        public HttpServiceWrapper(string baseUrl, string userName, string password)
        {
            if (string.IsNullOrWhiteSpace(baseUrl))
            {
                throw new ArgumentException("The service base URL is not configured.", nameof(baseUrl));
            }

            _baseUrl = baseUrl.EndsWith("/") ? baseUrl : baseUrl + "/";
            _userName = userName;
            _password = password;
        }

        /// <summary>
        /// GETs the path and reads the JSON answer as <typeparamref name="T"/>. The optional headers
        /// go with the request (some endpoints take their filters as headers) and the optional query
        /// parameters are added to the URL. An answer with a non-success status gives default(T),
        /// i.e. null for lists and objects; a service that cannot be reached throws.
        /// </summary>
        public T GetRemoteService<T>(string path, IDictionary<string, string> headers = null, IDictionary<string, string> queryParameters = null)
        {
            using (var request = CreateRequest(HttpMethod.Get, path, queryParameters))
            {
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                    }
                }

                using (var response = Client.SendAsync(request).GetAwaiter().GetResult())
                {
                    if (!response.IsSuccessStatusCode)
                    {
                        return default(T);
                    }

                    var content = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    return JsonConvert.DeserializeObject<T>(content);
                }
            }
        }

        /// <summary>
        /// POSTs <paramref name="body"/> as JSON to the path and returns the answer as it came, whatever
        /// its status; the caller checks IsSuccessStatusCode and reads the content.
        /// </summary>
        public HttpResponseMessage PostToRemoteService<T>(string path, T body)
        {
            using (var request = CreateRequest(HttpMethod.Post, path, null))
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                return Client.SendAsync(request).GetAwaiter().GetResult();
            }
        }

        private HttpRequestMessage CreateRequest(HttpMethod method, string path, IDictionary<string, string> queryParameters)
        {
            var uri = new StringBuilder(_baseUrl).Append((path ?? string.Empty).TrimStart('/'));
            if (queryParameters != null)
            {
                var separator = uri.ToString().Contains("?") ? '&' : '?';
                foreach (var parameter in queryParameters)
                {
                    uri.Append(separator)
                        .Append(Uri.EscapeDataString(parameter.Key))
                        .Append('=')
                        .Append(Uri.EscapeDataString(parameter.Value ?? string.Empty));
                    separator = '&';
                }
            }

            var request = new HttpRequestMessage(method, uri.ToString());
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            if (!string.IsNullOrEmpty(_userName))
            {
                var credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes(_userName + ":" + _password));
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", credentials);
            }

            return request;
        }
    }
}
