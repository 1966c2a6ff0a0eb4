// Stand-in for MiLib.WebApi.Hmac (an HMAC-signing HttpClient that NuGet does not serve): only the
// client the project uses. Every request it sends carries the header
//   Authorization: hmac appId:signature:nonce:timestamp
// where signature is the Base64 HMAC-SHA256, under the shared key, of
// appId + METHOD + lower-cased URL-encoded absolute URI + timestamp (Unix seconds) + nonce.
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace MiLib.WebApi.Hmac.Http
{
    /// <summary>
    /// An <see cref="HttpClient"/> that signs each request with HMAC-SHA256.
    /// </summary>
    public class MiHmacHttpClient : HttpClient
    {
        /// <summary>
        /// Creates a client that signs for <paramref name="appId"/> with the Base64 key
        /// <paramref name="base64Key"/> (a key that is not Base64 is used as its UTF-8 bytes).
        /// </summary>
        public MiHmacHttpClient(string appId, string base64Key)
            : base(new HmacSigningHandler(appId, base64Key), true)
        {
        }
    }

    /// <summary>
    /// Adds the HMAC Authorization header to each request before handing it on.
    /// </summary>
    public class HmacSigningHandler : DelegatingHandler
    {
        private const string Scheme = "hmac";
        private readonly string _appId;
        private readonly byte[] _key;

        public HmacSigningHandler(string appId, string base64Key)
            : base(new HttpClientHandler())
        {
            _appId = appId ?? string.Empty;
            _key = DecodeKey(base64Key ?? string.Empty);
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var timestamp = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds).ToString();
            var nonce = Guid.NewGuid().ToString("N");
            var uri = WebUtility.UrlEncode(request.RequestUri.AbsoluteUri.ToLowerInvariant());
            var data = _appId + request.Method.Method + uri + timestamp + nonce;

            string signature;
            using (var hmac = new HMACSHA256(_key))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(data)));
            }

            request.Headers.Authorization = new AuthenticationHeaderValue(Scheme, $"{_appId}:{signature}:{nonce}:{timestamp}");
            return base.SendAsync(request, cancellationToken);
        }

        private static byte[] DecodeKey(string base64Key)
        {
            try
            {
                return Convert.FromBase64String(base64Key);
            }
            catch (FormatException)
            {
                return Encoding.UTF8.GetBytes(base64Key);
            }
        }
    }
}
