using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

// Many pages share one static connection (MyOwnDBUtility.DbConnection), so requests must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Drives the running site as a browser does: keeps the cookies, follows redirects, and posts a
    /// page's form back with its fields (__VIEWSTATE, __EVENTVALIDATION, ...) and the button pressed.
    /// </summary>
    public sealed class SiteClient : IDisposable
    {
        public static readonly Uri Site = new Uri(Environment.GetEnvironmentVariable("CBS_SITE_URL") ?? "http://127.0.0.1:8080/");

        private readonly HttpClient _http;

        /// <param name="host">The Host header to send instead of the site's address, as a browser on that host name would.</param>
        public SiteClient(string host = null)
        {
            _http = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true })
            {
                BaseAddress = Site,
                Timeout = TimeSpan.FromMinutes(5)
            };
            if (host != null)
            {
                _http.DefaultRequestHeaders.Host = host;
            }
        }

        public SitePage Get(string path)
        {
            return Read(_http.GetAsync(path).Result);
        }

        /// <summary>Posts the page's form as shown, with the values given and the button (or event target) named.</summary>
        public SitePage Post(SitePage page, string button, IDictionary<string, string> values = null, string eventTarget = null)
        {
            var fields = new Dictionary<string, string>(page.Fields);
            foreach (var value in values ?? new Dictionary<string, string>())
            {
                fields[value.Key] = value.Value;
            }
            if (button != null)
            {
                fields[button] = page.ButtonText(button);
            }
            if (eventTarget != null)
            {
                fields["__EVENTTARGET"] = eventTarget;
            }
            var action = new Uri(page.Url, WebUtility.HtmlDecode(page.Match("<form[^>]*action=\"([^\"]*)\"")));
            return Read(_http.PostAsync(action, Form(fields)).Result);
        }

        /// <summary>Calls a page method ([WebMethod]) with a JSON body, as the page's script does.</summary>
        public string CallPageMethod(string pagePath, string method, string json)
        {
            var content = new StringContent(json, System.Text.Encoding.UTF8, "application/json");
            var response = _http.PostAsync(pagePath + "/" + method, content).Result;
            return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Signs in on ~/Loginn with the state's institution code, and returns the page it leads to.</summary>
        public SitePage SignIn(string userName, string password, string institutionCode = "1")
        {
            var login = Get("Loginn");
            return Post(login, "Btnlogin", new Dictionary<string, string>
            {
                ["DdlSateName"] = institutionCode,
                ["txtUsername"] = userName,
                ["txtpassword"] = password
            });
        }

        private static SitePage Read(HttpResponseMessage response)
        {
            return new SitePage(response.RequestMessage.RequestUri, (int)response.StatusCode, response.Content.ReadAsStringAsync().Result);
        }

        public void Dispose()
        {
            _http.Dispose();
        }

        /// <summary>The fields as a form body; FormUrlEncodedContent refuses a value over 65,519 characters (a long list's view state).</summary>
        private static HttpContent Form(IDictionary<string, string> fields)
        {
            var body = string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            return new StringContent(body, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded");
        }

        /// <summary>Posts the page's form as multipart/form-data, as a form with a file field does, with a file in that field.</summary>
        public SitePage PostFile(SitePage page, string button, string fileField, string fileName, byte[] content)
        {
            var form = new MultipartFormDataContent();
            foreach (var field in page.Fields)
            {
                form.Add(new StringContent(field.Value), field.Key);
            }
            form.Add(new StringContent(page.ButtonText(button)), button);
            form.Add(new ByteArrayContent(content), fileField, fileName);
            var action = new Uri(page.Url, WebUtility.HtmlDecode(page.Match("<form[^>]*action=\"([^\"]*)\"")));
            return Read(_http.PostAsync(action, form).Result);
        }
    }

    public sealed class SitePage
    {
        public SitePage(Uri url, int status, string html)
        {
            Url = url;
            Status = status;
            Html = html;
            Fields = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(html, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                var type = Attribute(input.Value, "type")?.ToLowerInvariant() ?? "text";
                var name = Attribute(input.Value, "name");
                if (name == null || type == "submit" || type == "button" || type == "image" || ((type == "checkbox" || type == "radio") && !input.Value.Contains("checked")))
                {
                    continue;
                }
                Fields[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
            }
            foreach (Match select in Regex.Matches(html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                var options = Regex.Matches(select.Groups[2].Value, "<option([^>]*)value=\"([^\"]*)\"", RegexOptions.IgnoreCase).Cast<Match>().ToList();
                var chosen = options.FirstOrDefault(o => o.Groups[1].Value.Contains("selected")) ?? options.FirstOrDefault();
                if (chosen != null)
                {
                    Fields[WebUtility.HtmlDecode(select.Groups[1].Value)] = WebUtility.HtmlDecode(chosen.Groups[2].Value);
                }
            }
            foreach (Match area in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                Fields[WebUtility.HtmlDecode(area.Groups[1].Value)] = WebUtility.HtmlDecode(area.Groups[2].Value);
            }
        }

        public Uri Url { get; }
        public int Status { get; }
        public string Html { get; }
        public Dictionary<string, string> Fields { get; }

        /// <summary>The visible text of the element with this id (a label's span, say), or null.</summary>
        public string Text(string id)
        {
            var match = Regex.Match(Html, "<(\\w+)[^>]*id=\"" + Regex.Escape(id) + "\"[^>]*>(.*?)</\\1>", RegexOptions.Singleline);
            return match.Success ? WebUtility.HtmlDecode(Regex.Replace(match.Groups[2].Value, "<[^>]*>", "")).Trim() : null;
        }

        public string ButtonText(string name)
        {
            var button = Regex.Match(Html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>");
            return button.Success ? WebUtility.HtmlDecode(Attribute(button.Value, "value") ?? "") : "";
        }

        public string Match(string pattern)
        {
            return Regex.Match(Html, pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline).Groups[1].Value;
        }

        private static string Attribute(string tag, string name)
        {
            var match = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }
    }
}
