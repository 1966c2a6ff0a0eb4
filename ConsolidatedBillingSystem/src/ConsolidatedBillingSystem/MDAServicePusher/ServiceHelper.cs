using System;
using System.Net.Http;
using System.Net.Http.Headers;

namespace ConsolidatedBillingSystem.MDAServicePusher
{
    /// <summary>
    /// Hands out HttpClients for the collection and payment validation services; the callers add
    /// their own headers and use PostAsJsonAsync / ReadAsAsync (System.Net.Http.Formatting).
    /// </summary>
    public class ServiceHelper
    {
        /// <summary>
        /// A new client whose relative request paths resolve against <paramref name="url"/> and that
        /// asks for JSON. Each call gives a fresh client, so headers one caller adds stay with it.
        /// </summary>
        public HttpClient InitializeClient(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                throw new ArgumentException("The service base URL is not configured.", nameof(url));
            }

            var client = new HttpClient
            {
                BaseAddress = new Uri(url.EndsWith("/") ? url : url + "/")
            };
            client.DefaultRequestHeaders.Accept.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }
    }
}
