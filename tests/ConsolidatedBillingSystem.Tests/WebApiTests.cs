/*
 * Integration tests that drive the running site over HTTP and check its Web API actions, the
 * DtServerSides web service and several sample pages. Most tests first seed data, either as rows
 * written through TestDb or as records posted to a separate services endpoint with Post, and then
 * read that data back through the site. SiteClient handles page GETs, form posts and page-method
 * calls. A plain HttpClient is used where a test needs raw headers, status codes or exact response
 * strings. Seeded names and UTINs carry a fresh GUID fragment, so assertions match only the
 * current run's rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// The Web API (api/{controller}/{action}/{id} and WebApiConfig's routes), the DtServerSides web service and the
    /// sample pages, through the running site.
    /// </summary>
    public class WebApiTests
    {
        /// <summary>
        /// Base address of the separate services that Post writes to. It comes from
        /// CBS_SERVICES_URL and falls back to a local address on port 5080 when the variable is
        /// unset.
        /// </summary>
        private static readonly Uri Services = new Uri(Environment.GetEnvironmentVariable("CBS_SERVICES_URL") ?? "http://127.0.0.1:5080/");

        [Fact]
        public void DefaultControllerListsTheProductsAndFindsOneByItsNumber()
        {
            using (var site = new SiteClient())
            {
                var products = site.Get("api/Default/GetProducts");
                Assert.Equal(200, products.Status);
                Assert.Contains("\"AgentName\":\"Tomato Soup\"", products.Html);
                Assert.Contains("\"AgentName\":\"Ogbono Soup\"", products.Html);

                Assert.Contains("\"AgentName\":\"Yam Soup\"", site.Get("api/Default/GetProduct/1234").Html);
                // An id with no matching product must give 404 rather than an empty 200.
                Assert.Equal(404, site.Get("api/Default/GetProduct/99").Status);
            }
        }

        [Fact]
        public void WelvavanSampleActionsAnswerWithTheLoadOptionsApplied()
        {
            using (var site = new SiteClient())
            {
                // Compared as the exact JSON text, so the order of the three names and the empty
                // string in the middle all matter.
                Assert.Equal("[\"Jordan\",\"\",\"Morgan\"]", site.Get("api/welvavan/GetPayment").Html);
                Assert.Contains("\"LastName\":\"Brooks\"", site.Get("api/welvavan/GetPaymentDetailsAutos").Html);

                // With four rows sorted by Amount descending, skip=1 and take=2 return the second
                // and third rows. totalCount still reports all four, because it is counted before
                // paging.
                var page = site.Get("api/welvavan/payment?skip=1&take=2&requireTotalCount=true&sort=" +
                                    Uri.EscapeDataString("[{\"selector\":\"Amount\",\"desc\":true}]")).Html;
                Assert.Contains("\"totalCount\":4", page);
                // The page is passed as the failure message, so the whole response shows when the
                // order check fails.
                Assert.True(page.IndexOf("\"StudentID\":1,") < page.IndexOf("\"StudentID\":3,"), page);
                Assert.DoesNotContain("\"StudentID\":4,", page);
                Assert.DoesNotContain("\"StudentID\":2,", page);
            }
        }

        [Fact]
        public void DisapprovedPayerSetupsComeFromTheDatabaseFilteredSortedAndPaged()
        {
            // Ten hex characters from a new GUID make the seeded names unique, so the contains
            // filter finds only this run's rows.
            var tag = Guid.NewGuid().ToString("N").Substring(0, 10);
            // Two disapproved setups for agency 2, one disapproved setup for agency 1 and one
            // approved setup for agency 2, which exercise the agency filter and the Action filter
            // separately.
            foreach (var (name, minId, action) in new[] { ("Alpha " + tag, 2, "Disapproved"), ("Beta " + tag, 2, "Disapproved"), ("Gamma " + tag, 1, "Disapproved"), ("Delta " + tag, 2, "Approved") })
            {
                TestDb.Execute("INSERT INTO RevenuePayerSetup (AgentID, AgentUTIN, AgentName, RevenueName, Amount, MinID, InstitutionCode, Action, DisapproveComment) VALUES (-1, @u, @n, 'Signage', 500, @m, 1, @a, 'Wrong location')",
                    ("@u", "U" + tag), ("@n", name), ("@m", minId), ("@a", action));
            }

            using (var site = new SiteClient())
            {
                var filter = Uri.EscapeDataString("[\"AgentName\",\"contains\",\"" + tag + "\"]");
                var sort = Uri.EscapeDataString("[{\"selector\":\"AgentName\",\"desc\":true}]");
                // sentMinId=2 plus the tag filter leaves Alpha and Beta. Sorting by name
                // descending puts Beta first, and take=1 keeps only Beta, while totalCount stays
                // 2.
                var answer = site.Get($"api/welvavan/listofDisapproveRevenuePayerSetup?sentMinId=2&filter={filter}&sort={sort}&take=1&requireTotalCount=true").Html;
                Assert.Contains("\"totalCount\":2", answer);
                Assert.Contains("\"AgentName\":\"Beta " + tag + "\"", answer);
                Assert.DoesNotContain("Alpha " + tag, answer);

                // No agency: every agency's disapproved setups.
                var all = site.Get($"api/welvavan/listofDisapproveRevenuePayerSetup?sentMinId=&filter={filter}").Html;
                // Gamma belongs to agency 1, so it appears only when sentMinId is empty. Delta is
                // approved, so it never appears.
                Assert.Contains("Gamma " + tag, all);
                Assert.DoesNotContain("Delta " + tag, all);
            }
        }

        [Fact]
        public void WebApiConfigRoutesReachTheControllerByIdAndByVerb()
        {
            using (var http = new HttpClient { BaseAddress = SiteClient.Site })
            {
                // The action's string result comes back JSON-encoded, quotes included.
                Assert.Equal("\"value\"", http.GetStringAsync("api/welvavan/Get/5").Result);
                var posted = http.PostAsync("api/welvavan", new StringContent("\"x\"", Encoding.UTF8, "application/json")).Result;
                // The POST action returns nothing, so Web API answers 204 No Content.
                Assert.Equal(HttpStatusCode.NoContent, posted.StatusCode);
            }
        }

        [Fact]
        public void ACrossOriginAnswerCarriesOneAllowOriginHeader()
        {
            using (var http = new HttpClient { BaseAddress = SiteClient.Site })
            {
                var request = new HttpRequestMessage(HttpMethod.Get, "api/welvavan/GetPayment");
                request.Headers.Add("Origin", "http://example.test");
                var response = http.SendAsync(request).Result;
                // The header must appear exactly once with the value "*". Two copies of the header
                // would fail this equality even if both were "*".
                Assert.Equal(new[] { "*" }, response.Headers.GetValues("Access-Control-Allow-Origin").ToArray());
            }
        }

        [Fact]
        public void TheWebServiceAndTheClearancePageListThePayersOwingOnANotice()
        {
            // The service and the page ask the online service for institution 10, tax year 2019.
            var utin = "DT" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The assessment is posted before the harmonized record for the same UTIN, institution
            // 10 and tax year 2019. Each Post fails the test unless the services answer StatusId
            // 1.
            Post("api/Assessment", $"{{\"ItemRefNo\":\"I-{utin}\",\"AssReposRefNo\":\"A-{utin}\",\"MerchantCode\":\"10\",\"TaxYear\":\"2019\",\"AgentUtin\":\"{utin}\",\"AgentName\":\"Payer {utin}\",\"MinCode\":\"BIR\",\"AssessAmount\":1500,\"TotalLiabilities\":1500}}");
            Post("api/Harmonized", $"{{\"MerchantCode\":\"10\",\"TaxYear\":\"2019\",\"AgentUtin\":\"{utin}\"}}");

            using (var http = new HttpClient { BaseAddress = SiteClient.Site })
            {
                // The asmx method is called with GET, and the JSON content type on an empty body
                // asks the script service for a JSON answer.
                var request = new HttpRequestMessage(HttpMethod.Get, "WebServices/DtServerSides.asmx/GetTableData");
                request.Content = new StringContent("", Encoding.UTF8, "application/json");
                var table = http.SendAsync(request).Result.Content.ReadAsStringAsync().Result;
                // The table is a JSON string nested inside the JSON response, so its inner quotes
                // arrive escaped as backslash-quote.
                Assert.Contains("\\\"" + utin + "\\\"", table);
                Assert.Contains("\\\"draw\\\":1", table);

                Assert.Contains("\"AgentUtin\":\"" + utin + "\"", http.GetStringAsync("WebServices/DtServerSides.asmx/GetTableDatas").Result);
            }

            using (var site = new SiteClient())
            {
                // The page renders the seeded payer's 1500 liability as string cells with two
                // decimals, in the order 1500.00, 0.00, 1500.00.
                Assert.Contains($"\"Payer {utin}\",\"1500.00\",\"0.00\",\"1500.00\"", site.Get("Tiers/DtServerSide.aspx").Html);
            }
        }

        [Fact]
        public void CombinedBillTestExportsThePageAsPdf()
        {
            using (var site = new SiteClient())
            {
                // Posts back the fetched page's form as if btnExport were clicked. The response
                // body must begin with the PDF signature.
                var pdf = site.Post(site.Get("Tiers/CombinedBillTest.aspx"), "btnExport");
                Assert.Equal(200, pdf.Status);
                Assert.StartsWith("%PDF", pdf.Html);
            }
        }

        [Fact]
        public void ConfirmModalTestShowsItsMessageAndOpensTheModal()
        {
            using (var site = new SiteClient())
            {
                var page = site.Get("ConfirmModalTest.aspx");
                // The same fetched page is posted twice, once for each button, so neither result
                // depends on the other postback.
                var registered = site.Post(page, "Btnbulk");
                Assert.Equal("Your Registration is done successfully. Our team will contact you shotly", registered.Text("lblMessage"));
                Assert.Contains("ShowPopup();", registered.Html);

                Assert.Contains("openModal();", site.Post(page, "Button1").Html);
            }
        }

        [Fact]
        public void SweetAlertPageMethodGivesUserSevensNames()
        {
            // INSERT IGNORE keeps the test repeatable. If user 7 already exists, its row is left
            // as it is, which is why the next line reads back the stored names instead of assuming
            // Ada and sweet7.
            TestDb.Execute("INSERT IGNORE INTO UsersInformation (UserID, UserName, FirstName, LastName, OtherNames, InstitutionCode, MinID) VALUES (7, 'sweet7', 'Ada', 'Obi', 'N.', 1, 2)");
            var user = TestDb.Select("SELECT UserName, FirstName, LastName FROM UsersInformation WHERE UserID = 7").Rows[0];

            using (var site = new SiteClient())
            {
                Assert.Equal(200, site.Get("Tiers/SweetAlert.aspx").Status);
                // Calls the page's static method with an empty JSON argument object.
                var answer = site.CallPageMethod("Tiers/SweetAlert.aspx", "FetchAllUserInfo", "{}");
                Assert.Contains($"\"FirstName\":\"{user["FirstName"]}\"", answer);
                Assert.Contains($"\"UserName\":\"{user["UserName"]}\"", answer);
            }
        }

        [Fact]
        public void ThePlainSamplePagesAnswer()
        {
            using (var site = new SiteClient())
            {
                // Each page only has to answer 200 and render the form with id form1.
                foreach (var page in new[] { "Tiers/DataServerSideTest/DtTest.aspx", "TestGrid.aspx", "RaveSample.aspx" })
                {
                    var answer = site.Get(page);
                    Assert.Equal(200, answer.Status);
                    Assert.Contains("id=\"form1\"", answer.Html);
                }
            }
        }

        /// <summary>
        /// Sends JSON to the services endpoint and blocks on the result. It asserts StatusId 1, so
        /// a failed seed stops the calling test right there.
        /// </summary>
        private static void Post(string path, string json)
        {
            using (var http = new HttpClient { BaseAddress = Services })
            {
                var answer = http.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
                Assert.Contains("\"StatusId\":1", answer);
            }
        }
    }
}
