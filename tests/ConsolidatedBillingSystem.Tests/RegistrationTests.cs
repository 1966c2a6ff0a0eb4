/*
 * Drives the payer registration round trip on the state host. A user is signed in on that host,
 * and RegisterAtService replays the hidden fields of the Registrations hand-off page to the
 * registration service, fills in its form and captures the redirect Location instead of following
 * it. The test then GETs that address with the signed-in SiteClient, so the return page runs
 * within the user's session and records or updates the payer. Hidden, Utin and Count read the
 * hand-off fields, the UTIN in the redirect, and the database rows that result. Agency users are
 * created fresh for each test under MinID 2, while the board cases use admin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// The registration pages: ~/Registrations (SelectRegUrl) hands the signed-in user's browser to the registration
    /// service's form (its stand-in), which sends it back to Tiers/RegReturnUrl.aspx with the new UTIN; the return page
    /// records the payer for the user's agency and ~/SuccessfulEnrol (RegStatusMsg) shows the status. The pages pick
    /// the state from the host name, so they are reached as cmbs.ng (the seeded StateUrl).
    /// </summary>
    public class RegistrationTests
    {
        /// <summary>
        /// SiteClient instances built with this host get the state-dependent behaviour; the default
        /// client does not.
        /// </summary>
        private const string StateHost = "cmbs.ng:8080";

        private static SiteClient SignedIn(string userName, string password)
        {
            var site = new SiteClient(StateHost);
            var login = site.Get("Loginn");
            // The sign-in result is not checked here, so a failed login shows up only in later
            // assertions.
            site.Post(login, "Btnlogin", new Dictionary<string, string> { ["txtUsername"] = userName, ["txtpassword"] = password });
            return site;
        }

        /// <summary>A user of the Ministry of Commerce (MinID 2), an agency that maps the payers it registers.</summary>
        private static SiteClient AgencyUser()
        {
            // Ten hex characters of a new GUID give each test its own user name.
            var user = "r" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@localhost";
            TestDb.AddUser(user, "Reg@1234", minId: 2);
            return SignedIn(user, "Reg@1234");
        }

        /// <summary>
        /// Posts what ~/Registrations handed the browser to the registration service, fills its form for an organization
        /// and returns the address the service sends the browser back to.
        /// </summary>
        private static Uri RegisterAtService(SitePage handOff, string organizationName)
        {
            // The action is read from a single-quoted attribute and HTML-decoded so that entities
            // such as &amp; become real URL characters.
            var action = WebUtility.HtmlDecode(handOff.Match("<form[^>]*action='([^']*)'"));
            // Automatic redirects are off so the 302 from /Register can be asserted and its
            // Location read.
            using (var http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                // The first post replays the hand-off fields to the service, and its answer is the
                // form page whose hidden fields are carried on.
                var form = http.PostAsync(action, new FormUrlEncodedContent(Hidden(handOff.Html))).Result.Content.ReadAsStringAsync().Result;
                var fields = Hidden(form);
                fields["OrganizationName"] = organizationName;
                fields["Address1"] = "12 Marina";
                // The first option value in the service form supplies LgaId.
                fields["LgaId"] = Regex.Match(form, "<option value='([^']*)'").Groups[1].Value;
                var answer = http.PostAsync(action + "/Register", new FormUrlEncodedContent(fields)).Result;
                Assert.Equal(HttpStatusCode.Redirect, answer.StatusCode);
                return answer.Headers.Location;
            }
        }

        private static Dictionary<string, string> Hidden(string html)
        {
            // The two alternatives cover name-before-type and type-before-name; Groups[1].Success
            // tells which one matched, values are decoded, and a repeated name makes ToDictionary
            // throw.
            return Regex.Matches(html, "<input name='([^']*)' type='hidden' value='([^']*)'|<input type='hidden' name='([^']*)' value='([^']*)'")
                .Cast<Match>()
                .ToDictionary(m => m.Groups[1].Success ? m.Groups[1].Value : m.Groups[3].Value,
                    m => WebUtility.HtmlDecode(m.Groups[1].Success ? m.Groups[2].Value : m.Groups[4].Value));
        }

        /// <summary>
        /// Returns only the digits after utin=, or an empty string when the query has none.
        /// </summary>
        private static string Utin(Uri returnUrl) => Regex.Match(returnUrl.Query, "utin=([0-9]+)").Groups[1].Value;

        private static int Count(string table, string utin)
        {
            // The table name is joined into the SQL text while the UTIN is a parameter; callers
            // pass only literal table names.
            return Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM " + table + " WHERE AgentUTIN = @Utin", ("@Utin", utin)));
        }

        [Fact]
        public void AgencyRegistersAPayerAtTheServiceAndItIsMappedToTheAgency()
        {
            var name = "Reg Org " + Guid.NewGuid().ToString("N").Substring(0, 8);
            using (var site = AgencyUser())
            {
                var handOff = site.Get("Registrations");
                // The return address is built from the request's host, which is why the client
                // must use StateHost.
                Assert.Equal("http://" + StateHost + "/Tiers/RegReturnUrl.aspx", Hidden(handOff.Html)["returnUrl"]);
                // The same merchant code is later expected on the MappedPayer row.
                Assert.Equal("2501", Hidden(handOff.Html)["merchantCode"]);

                var back = RegisterAtService(handOff, name);
                Assert.Equal("/Tiers/RegReturnUrl.aspx", back.AbsolutePath);
                // Following the redirect within the signed-in session lets the return page know
                // the user's agency.
                var status = site.Get(back.PathAndQuery);

                Assert.EndsWith("/SuccessfulEnrol", status.Url.AbsolutePath);
                Assert.Equal("Payer mapped successfully.", status.Text("lblMessage"));
                Assert.Equal("Demo State", status.Text("LblState"));
                Assert.Contains("ShowPopup();", status.Html);
                // The mapping row must carry the registered name, agency 2 and the hand-off
                // merchant code.
                var mapped = TestDb.Select("SELECT AgentName, MinID, MerchantCode FROM MappedPayer WHERE AgentUTIN = @Utin", ("@Utin", Utin(back)));
                Assert.Equal(name, mapped.Rows[0]["AgentName"]);
                Assert.Equal(2, Convert.ToInt32(mapped.Rows[0]["MinID"]));
                Assert.Equal("2501", mapped.Rows[0]["MerchantCode"]);
                // Besides the mapping, a Payer row is created under the same UTIN.
                Assert.Equal(name, TestDb.Scalar("SELECT AgentName FROM Payer WHERE AgentUTIN = @Utin", ("@Utin", Utin(back))));
            }
        }

        [Fact]
        public void BoardRegistrationShowsSuccessWithoutMapping()
        {
            using (var site = SignedIn("admin", "Admin@123"))
            {
                var back = RegisterAtService(site.Get("Registrations"), "Board Org " + Guid.NewGuid().ToString("N").Substring(0, 8));
                // A board user's return only registers the payer, so no MappedPayer row exists for
                // the UTIN.
                Assert.Equal("Payer registered successfully", site.Get(back.PathAndQuery).Text("lblMessage"));
                Assert.Equal(0, Count("MappedPayer", Utin(back)));
            }
        }

        [Fact]
        public void ReturningTheSamePayerAgainKeepsOnePayerAndOneMapping()
        {
            using (var site = AgencyUser())
            {
                var back = RegisterAtService(site.Get("Registrations"), "Twice Org " + Guid.NewGuid().ToString("N").Substring(0, 8));
                site.Get(back.PathAndQuery);
                // Visiting the same return address a second time updates the existing payer
                // instead of inserting, so both counts stay at one.
                Assert.Equal("Payer is already mapped to the agency; its details were updated.", site.Get(back.PathAndQuery).Text("lblMessage"));
                Assert.Equal(1, Count("MappedPayer", Utin(back)));
                Assert.Equal(1, Count("Payer", Utin(back)));
            }
        }

        [Fact]
        public void ReturnWithAUtinTheServiceDoesNotHoldShowsNotFound()
        {
            using (var site = AgencyUser())
            {
                // A UTIN the service does not hold yields the not-found message and no mapping.
                var status = site.Get("Tiers/RegReturnUrl.aspx?message_code=00&utin=1999999999");
                Assert.Equal("Payer record not found", status.Text("lblMessage"));
                Assert.Equal(0, Count("MappedPayer", "1999999999"));
            }
        }

        [Fact]
        public void ReturnWithoutAnAnswerGoesToTheErrorPage()
        {
            using (var site = AgencyUser())
            {
                // With no query values the return page sends the browser to Issues.
                Assert.EndsWith("/Issues", site.Get("Tiers/RegReturnUrl.aspx").Url.AbsolutePath);
            }
        }

        [Fact]
        public void PagesRefuseUsersNotSignedIn()
        {
            using (var site = new SiteClient(StateHost))
            {
                Assert.EndsWith("/AccessDenied", site.Get("Registrations").Url.AbsolutePath);
                // Without a session, both the hand-off page and the return page redirect to
                // AccessDenied.
                Assert.EndsWith("/AccessDenied", site.Get("Tiers/RegReturnUrl.aspx?message_code=00&utin=1000000001").Url.AbsolutePath);
            }
        }

        [Fact]
        public void AHostThatPicksNoStateStaysOnTheRegistrationsPage()
        {
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("Registrations");
                Assert.EndsWith("/Registrations", page.Url.AbsolutePath);
                // On a host that picks no state, no hand-off form is rendered, so no returnUrl
                // field appears.
                Assert.DoesNotContain("returnUrl", page.Html);
            }
        }

        [Fact]
        public void StatusPageButtonGoesToTheErrorPage()
        {
            using (var site = new SiteClient(StateHost))
            {
                var status = site.Get("SuccessfulEnrol");
                // The status page opens without a session, and its BtnRtnWebsite postback leads to
                // Issues.
                Assert.EndsWith("/Issues", site.Post(status, "BtnRtnWebsite").Url.AbsolutePath);
            }
        }

        [Fact]
        public void RegistrationAndCallFromQuadetroPagesServe()
        {
            using (var site = new SiteClient())
            {
                // Smoke checks: the Registration page renders its type selector and the
                // CallFromQuadetro page answers 200.
                Assert.Contains("ddlselecttype", site.Get("Registration").Html);
                Assert.Equal(200, site.Get("Tiers/CallFromQuadetro.aspx").Status);
            }
        }
    }
}
