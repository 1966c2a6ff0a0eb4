/*
 * Tests the sign-in flow against the running site through SiteClient. The first test follows the
 * redirects from the site root to ~/Loginn and then signs in. The second checks the refusal
 * messages in LblMsg. The third sends a state host name in the Host header, so the page shows no
 * state list and the form is posted without one.
 */
using System.Collections.Generic;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>The start chain and the sign-in page (~/Loginn), through the running site.</summary>
    public class SignInTests
    {
        [Fact]
        public void StartChainLeadsToSignInAndTheAdministratorReachesTheStartPage()
        {
            using (var site = new SiteClient())
            {
                // The client follows redirects, so login.Url is the address at the end of the
                // chain from the empty root path, not the root itself.
                var login = site.Get("");
                Assert.EndsWith("/Loginn", login.Url.AbsolutePath);
                Assert.Contains("Demo State", login.Html);

                // SignIn posts institution code "1" unless told otherwise, which TestDb treats as
                // the Demo State named on the page above.
                var start = site.SignIn("admin", "Admin@123");
                Assert.EndsWith("/StartPage", start.Url.AbsolutePath);
                // The session is filled: the dashboard counts the state's users and agencies.
                Assert.Equal("2", start.Text("LblUserCount"));
            }
        }

        [Fact]
        public void WrongPasswordEmptyFieldsAndNoStateAreRefused()
        {
            using (var site = new SiteClient())
            {
                Assert.Equal("Unauthorized User, contact the administrator.", site.SignIn("admin", "wrong").Text("LblMsg"));
                Assert.Equal("Please fill both the UserName and Password field", site.SignIn("admin", " ").Text("LblMsg"));
                // The prompt text is posted as the DdlSateName value in place of an institution
                // code, and the page answers with its state message.
                Assert.Equal("Please select a valid state.", site.SignIn("admin", "Admin@123", "-- Select State --").Text("LblMsg"));
            }
        }

        [Fact]
        public void HostNamePicksTheState()
        {
            using (var site = new SiteClient("cmbs.ng:8080"))
            {
                var login = site.Get("Loginn");
                // Under this Host header the page renders no DdlSateName control, so the parsed
                // Fields carry no state value either.
                Assert.DoesNotContain("DdlSateName", login.Html);
                // Posts directly rather than through SignIn, because SignIn always adds a
                // DdlSateName field.
                var start = site.Post(login, "Btnlogin", new Dictionary<string, string>
                {
                    ["txtUsername"] = "admin",
                    ["txtpassword"] = "Admin@123"
                });
                Assert.EndsWith("/StartPage", start.Url.AbsolutePath);
            }
        }
    }
}
