/*
 * NoticeState gives each instance a separate institution and offers the helpers that both notice
 * test classes use. Data is made through the services' HTTP endpoints, so the rows take the form
 * the app gives them. DemandNoticesTests drives the generate, manual approve, view, mail, remind,
 * print, reprint and PDF pages, and then checks the notices and items in the online database.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// A state of its own for the demand notice pages' tests, so that their totals hold only what a test made: a board
    /// (harmonized agency) with an approver (level 5, the administrator's password), an agency, two local governments,
    /// and payers whose approved assessment items are in the online service's stand-in as the app puts them there
    /// (POST api/Assessment). The notice pages work on the current tax year.
    /// </summary>
    internal sealed class NoticeState
    {
        /// <summary>
        /// Same variable and default as BackgroundJobsTests. The trailing slash keeps relative
        /// paths under the base.
        /// </summary>
        public static readonly Uri Services = new Uri(Environment.GetEnvironmentVariable("CBS_SERVICES_URL") ?? "http://127.0.0.1:5080/");
        /// <summary>
        /// The current year as text is computed once per test run; the notice pages work on it.
        /// </summary>
        public static readonly string Year = DateTime.Today.Year.ToString();
        /// <summary>
        /// A single static HttpClient is shared by every instance and every call.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { BaseAddress = Services };
        /// <summary>
        /// Starting from a random value in [90000, 99000) makes a clash with institution codes from
        /// earlier runs unlikely. Interlocked.Increment gives every NoticeState in this run a
        /// distinct code, even when test classes run in parallel.
        /// </summary>
        private static int _lastCode = new Random().Next(90000, 99000);
        /// <summary>
        /// The payer counter starts at a random six-digit value in [100000, 900000).
        /// </summary>
        private static int _lastPayer = new Random().Next(100000, 900000);

        /// <summary>
        /// The field initializer runs before the constructor, so the constructor body can already
        /// use the code.
        /// </summary>
        public readonly int InstitutionCode = Interlocked.Increment(ref _lastCode);
        public readonly string BoardCode, AgencyCode, Approver, AgencyUser;
        public readonly int FirstLga, SecondLga;

        public NoticeState()
        {
            TestDb.Execute("INSERT INTO Institution (InstitutionCode, StateName, StateID) VALUES (@i, @n, @s)",
                ("@i", InstitutionCode), ("@n", "Notice State " + InstitutionCode), ("@s", "N" + InstitutionCode));
            BoardCode = "B" + InstitutionCode;
            AgencyCode = "A" + InstitutionCode;
            // The boolean passed to AddMinistry is true for the board and false for the agency.
            // The approver gets level 5 on the board and the agency user level 3.
            Approver = TestDb.AddStateUser(InstitutionCode, "Notice State", TestDb.AddMinistry(InstitutionCode, "Board " + InstitutionCode, BoardCode, true), 5);
            AgencyUser = TestDb.AddStateUser(InstitutionCode, "Notice State", TestDb.AddMinistry(InstitutionCode, "Agency " + InstitutionCode, AgencyCode, false), 3);
            // The local government ids are the code times ten plus 1 or 2. For example, code 90001
            // gives 900011 and 900012, which is unique for each institution.
            FirstLga = InstitutionCode * 10 + 1;
            SecondLga = InstitutionCode * 10 + 2;
            TestDb.Execute("INSERT INTO CMBS_Service.dbo.LocalGovt (LgaId, LgaName, InstitutionCode) VALUES (@a, 'Lga One', @i), (@b, 'Lga Two', @i)",
                ("@a", FirstLga), ("@b", SecondLga), ("@i", InstitutionCode));
        }

        public SiteClient SignIn(string user = null)
        {
            var site = new SiteClient();
            // Every user made here shares the administrator's password, and sign-in also takes the
            // institution code as text.
            site.SignIn(user ?? Approver, "Admin@123", InstitutionCode.ToString());
            return site;
        }

        /// <summary>A payer (numeric UTIN) registered here with its e-mail and mapped online to the board in the local government.</summary>
        public string Payer(string name, int lga, string email = null)
        {
            // The UTIN is the institution code with the counter appended. For example, 90001 and
            // 100001 give "90001100001", which is all digits.
            var utin = InstitutionCode + Interlocked.Increment(ref _lastPayer).ToString();
            // MerchantCode is set to the institution code; the e-mail may be null.
            TestDb.Execute("INSERT INTO Payer (AgentUTIN, AgentName, Email, InstitutionCode, MerchantCode) VALUES (@u, @n, @e, @i, @i)",
                ("@u", utin), ("@n", name), ("@e", email), ("@i", InstitutionCode));
            // Values go into the JSON unescaped, so the names passed here must not contain quotes
            // or backslashes.
            Post("api/MappedPayer", $"{{\"AgentUtin\":\"{utin}\",\"MinCode\":\"{BoardCode}\",\"AgentName\":\"{name}\",\"LgaId\":{lga},\"MerchantCode\":\"{InstitutionCode}\"}}");
            return utin;
        }

        /// <summary>An approved assessment of the payer by the agency (board or agency), one item per amount; returns its reference.</summary>
        public string Assess(string utin, string name, bool board, params decimal[] amounts)
        {
            // Items are numbered refNo-1 up to refNo-n. The "NA" prefix is what the print test's
            // regex looks for.
            var refNo = "NA" + Guid.NewGuid().ToString("N").Substring(0, 10);
            for (var i = 0; i < amounts.Length; i++)
            {
                // InvariantCulture writes decimals with a dot whatever the machine's culture, so
                // 250.50m becomes 250.50. The board flag chooses between the board code and the
                // agency code.
                Post("api/Assessment", $"{{\"ItemRefNo\":\"{refNo}-{i + 1}\",\"AssReposRefNo\":\"{refNo}\",\"MerchantCode\":\"{InstitutionCode}\"," +
                    $"\"TaxYear\":\"{Year}\",\"AgentUtin\":\"{utin}\",\"AgentName\":\"{name}\",\"PresentAddress\":\"1 Notice Road\"," +
                    $"\"MinCode\":\"{(board ? BoardCode : AgencyCode)}\",\"MinName\":\"{(board ? "Board" : "Agency")} {InstitutionCode}\"," +
                    $"\"RevenueName\":\"Revenue {i + 1}\",\"AssessAmount\":{amounts[i].ToString(CultureInfo.InvariantCulture)},\"SignatureSettings\":true}}");
            }
            return refNo;
        }

        /// <summary>Makes the payer's notice as the generate pages do (POST api/Harmonized); returns its HarmID.</summary>
        public long Notice(string utin)
        {
            Post("api/Harmonized", $"{{\"TaxYear\":\"{Year}\",\"AgentUtin\":\"{utin}\",\"MerchantCode\":\"{InstitutionCode}\",\"MerchantName\":\"Notice State\",\"Createdby\":\"test\"}}");
            // MAX(HarmID) takes the payer's newest notice, which is the one just made when HarmIDs
            // grow.
            return Convert.ToInt64(TestDb.Scalar("SELECT MAX(HarmID) FROM CMBS_Service.dbo.HarmonizedNotice WHERE AgentUtin = @u", ("@u", utin)));
        }

        public static string Reference(long harmId)
        {
            // HAssRefNo is the notice reference that payments are made against.
            return (string)TestDb.Scalar("SELECT HAssRefNo FROM CMBS_Service.dbo.HarmonizedNotice WHERE HarmID = @h", ("@h", harmId));
        }

        public void Print(long harmId)
        {
            // A print is recorded by a GET that must answer 200.
            Assert.Equal(200, (int)Http.GetAsync($"api/SetHarmPrintedValue/{InstitutionCode}/{harmId}").Result.StatusCode);
        }

        /// <summary>A payment against a reference (an item, an assessment or a notice) put into the collection system.</summary>
        public static void Pay(string reference, decimal amount)
        {
            // Each call gets a new PaymentRefNumber, so repeated payments do not clash.
            Post("collection/api/collection/payment/Add", $"{{\"PaymentRefNumber\":\"PAY-{Guid.NewGuid():N}\",\"MerchantCode\":\"N\",\"TaxYear\":\"{Year}\"," +
                $"\"AsstReferenceNumber\":\"{reference}\",\"Amount\":{amount.ToString(CultureInfo.InvariantCulture)}}}");
        }

        public DataTable Notices()
        {
            // The code is passed as text, and the rows come back in HarmID order, which is
            // creation order.
            return TestDb.Select("SELECT * FROM CMBS_Service.dbo.HarmonizedNotice WHERE InstitutionCode = @i ORDER BY HarmID", ("@i", InstitutionCode.ToString()));
        }

        private static void Post(string path, string json)
        {
            var response = Http.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            // The path and the response body make up the failure message.
            Assert.True(response.IsSuccessStatusCode, path + ": " + response.Content.ReadAsStringAsync().Result);
        }

        public static void WaitUntil(Func<bool> condition)
        {
            // The condition is checked up to 120 times, 500 ms apart, so about 60 seconds.
            for (var i = 0; i < 120 && !condition(); i++)
            {
                Thread.Sleep(500);
            }
            Assert.True(condition(), "the background job did not do its work");
        }
    }

    /// <summary>
    /// Module: harmonized demand notices (~/GenerateHarmOverride, ~/GenerateManualHarmOverride, ~/ViewHarmReport,
    /// ~/PrintHarmonized, ~/RePrintDemandNotice, PrintHarmonizedReportPdf.aspx).
    /// </summary>
    public class DemandNoticesTests
    {
        /// <summary>
        /// A new state for each test, as in DemandNoticeFollowUpTests.
        /// </summary>
        private readonly NoticeState _state = new NoticeState();

        [Fact]
        public void TheApproverGeneratesOneNoticePerChosenPayerFromItsApprovedAssessments()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            var bola = _state.Payer("Bola Ventures", _state.FirstLga);
            var chika = _state.Payer("Chika Foods", _state.FirstLga);
            // The first payer has 1000 + 250.50 from the board and 500 from the agency, which is
            // 1750.50 over three items. The second payer has 2500, and the third, 700, is not
            // chosen.
            _state.Assess(ade, "Ade Stores", true, 1000m, 250.50m);
            _state.Assess(ade, "Ade Stores", false, 500m);
            _state.Assess(bola, "Bola Ventures", false, 2500m);
            _state.Assess(chika, "Chika Foods", true, 700m);
            using (var site = _state.SignIn())
            {
                var page = site.Get("GenerateHarmOverride");
                Assert.Contains(NoticeState.Services + "api/Bindoverridepayas/" + _state.InstitutionCode + "/" + NoticeState.Year, page.Html);
                // hfSelectedPayer holds a JSON array of UTINs; a notice is made for each of them.
                page = site.Post(page, "lblgenerate", new Dictionary<string, string> { ["hfSelectedPayer"] = $"[\"{ade}\",\"{bola}\"]" });
                Assert.Equal("Harmonized Assessment Successfully Approved.", page.Text("LblGudMsg"));
            }

            var notices = _state.Notices();
            // The notices come out in the order the payers were chosen.
            Assert.Equal(new[] { ade, bola }, notices.Rows.Cast<DataRow>().Select(r => (string)r["AgentUtin"]));
            Assert.Equal(1750.50m, notices.Rows[0]["HarmonizedAmount"]);
            // The reference has the form HAR/institution/year/six digits.
            Assert.Matches("^HAR/" + _state.InstitutionCode + "/" + NoticeState.Year + "/\\d{6}$", (string)notices.Rows[0]["HAssRefNo"]);
            Assert.Equal(3, Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM CMBS_Service.dbo.Assessment_Items WHERE HarmID = @h", ("@h", notices.Rows[0]["HarmID"]))));
            // The payer that was not chosen keeps its items without a HarmID.
            Assert.Equal(0, Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM CMBS_Service.dbo.Assessment_Items WHERE AgentUTIN = @u AND HarmID IS NOT NULL", ("@u", chika))));
        }

        [Fact]
        public void NoNoticeIsGeneratedWithoutAChoiceOrForAPayerWithNothingAwaiting()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            _state.Assess(ade, "Ade Stores", true, 1000m);
            // The payer's only assessment is already in a notice, so nothing of it is awaiting.
            _state.Notice(ade);
            using (var site = _state.SignIn())
            {
                var page = site.Get("GenerateHarmOverride");
                // An empty choice re-renders the page with the error popup. A payer with nothing
                // awaiting moves to /Issues.
                Assert.Contains("ShowPopupBad();", site.Post(page, "lblgenerate", new Dictionary<string, string> { ["hfSelectedPayer"] = "" }).Html);
                Assert.EndsWith("/Issues", site.Post(page, "lblgenerate", new Dictionary<string, string> { ["hfSelectedPayer"] = $"[\"{ade}\"]" }).Url.AbsolutePath);
            }
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                // The level 3 agency user may not open the page.
                Assert.EndsWith("/AccessDenied", site.Get("GenerateHarmOverride").Url.AbsolutePath);
            }
            // Only the notice made by the helper exists.
            Assert.Equal(1, _state.Notices().Rows.Count);
        }

        [Fact]
        public void ManualApprovalMakesANoticeOfEachTickedAssessment()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            // Three single-item assessments; two of them are ticked below.
            var first = _state.Assess(ade, "Ade Stores", true, 1000m);
            var second = _state.Assess(ade, "Ade Stores", false, 400.25m);
            _state.Assess(ade, "Ade Stores", false, 90m);
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var page = site.Get("GenerateManualHarmOverride");
                Assert.Equal("There are 3 Assessment Record(s) Awaiting Harmonized Approval for the year " + NoticeState.Year +
                             "; Please Approve by clicking the Approve Button.", page.Text("lblCount"));
                Assert.Equal("Please make a valid selection.", site.Post(page, "lblgenerate").Text("LblMsg"));

                // Row gives each checkbox's name prefix, so the ticked keys match the posted
                // control names.
                page = site.Post(page, "lblgenerate", new Dictionary<string, string> { [Row(page, first) + "cbSelect"] = "on", [Row(page, second) + "cbSelect"] = "on" });
                Assert.Equal("Harmonized Assessment Successfully Approved.", page.Text("LblGudMsg"));
            }

            var notices = _state.Notices();
            // Both lists are sorted before comparing, because the test does not rely on the order
            // of the notices.
            Assert.Equal(new[] { first, second }.OrderBy(r => r), notices.Rows.Cast<DataRow>().Select(r => (string)r["AssReposRefNo"]).OrderBy(r => r));
            Assert.Equal(400.25m, notices.Rows.Cast<DataRow>().Single(r => (string)r["AssReposRefNo"] == second)["HarmonizedAmount"]);
            // The unticked 90 item stays without a HarmID.
            Assert.Equal(1, Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM CMBS_Service.dbo.Assessment_Items WHERE AgentUTIN = @u AND HarmID IS NULL", ("@u", ade))));
        }

        [Fact]
        public void ViewHarmReportTotalsTheNoticesNotPrintedYetAndMailsThePayerItsNotices()
        {
            // Only the first payer has an e-mail. The third payer's notice is printed, so the list
            // counts the other two notices: 1500 + 2500 = 4000, with 600 paid and a balance of
            // 3400.
            var ade = _state.Payer("Ade Stores", _state.FirstLga, "ade@example.com");
            var bola = _state.Payer("Bola Ventures", _state.SecondLga);
            var chika = _state.Payer("Chika Foods", _state.SecondLga);
            _state.Assess(ade, "Ade Stores", true, 1000m, 500m);
            _state.Assess(bola, "Bola Ventures", false, 2500m);
            _state.Assess(chika, "Chika Foods", false, 800m);
            var adeNotice = _state.Notice(ade);
            _state.Notice(bola);
            _state.Print(_state.Notice(chika));
            NoticeState.Pay(NoticeState.Reference(adeNotice), 600m);
            using (var site = _state.SignIn())
            {
                var page = InYear(site, "ViewHarmReport");
                Assert.Equal("2", page.Text("Lblpayercount"));
                Assert.Equal("2", page.Text("LblAssItem"));
                Assert.Equal("4,000.00", page.Text("LblAssAmt"));
                Assert.Equal("600.00", page.Text("LblPayAmt"));
                Assert.Equal("3,400.00", page.Text("Lblbalances"));
                Assert.Contains(NoticeState.Services + "api/DisplayHarmonizedGeneratedAjax/" + _state.InstitutionCode + "/" + NoticeState.Year + "/", page.Html);

                // Sending mail for the first payer picks it by UTIN in hfSelectedPayer.
                site.Post(page, "lblSendMail", new Dictionary<string, string> { ["hfSelectedPayer"] = $"[\"{ade}\"]" });
            }

            var mail = Mailbox.WaitFor("UTIN " + ade);
            Assert.NotNull(mail);
            Assert.Contains("X-RcptTo: ade@example.com", mail);
            // The body line holds the reference, the tax year and the notice's total of 1,500.00,
            // each part separated by two spaces.
            Assert.Contains(NoticeState.Reference(adeNotice) + "  Tax year " + NoticeState.Year + "  Amount 1,500.00", Mailbox.Body(mail));
        }

        [Fact]
        public void ANoticePrintedFromViewHarmReportShowsItsItemsAndIsMarkedPrinted()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            _state.Assess(ade, "Ade Stores", true, 1000m);
            _state.Assess(ade, "Ade Stores", false, 500m, 25m);
            var notice = _state.Notice(ade);
            using (var site = _state.SignIn())
            {
                // Here hfSelectedPayer carries a HarmID, not a UTIN, and the post moves to
                // /PrintHarmonized.
                var page = site.Post(InYear(site, "ViewHarmReport"), "BtnInitiateClickAction", new Dictionary<string, string> { ["hfSelectedPayer"] = notice.ToString() });
                Assert.EndsWith("/PrintHarmonized", page.Url.AbsolutePath);
                Assert.Equal(NoticeState.Reference(notice), page.Text("LblAssRefNo"));
                Assert.Equal("Ade Stores", page.Text("LblAgentName"));
                // The total is 1000 + 500 + 25 = 1525 over three items.
                Assert.Equal("1,525.00", page.Text("LblTotal"));
                // Distinct counts each item reference once, even when its cell appears more than
                // once in the html.
                Assert.Equal(3, Regex.Matches(page.Html, "<td>NA\\w+-\\d</td>").Cast<Match>().Select(m => m.Value).Distinct().Count());
                Assert.DoesNotContain("PanelNoticed", page.Html);

                // SetPrintedValue is called as a page method, with a JSON body built from the
                // page's hidden fields. The flag is then awaited because it is set in the
                // background.
                site.CallPageMethod("Tiers/PrintHarmonizedReport.aspx", "SetPrintedValue",
                    "{\"cUsersInformation\":{\"InstitutionCode\":" + page.Fields["HiddenFieldInstitutionCode"] + ",\"HarmId\":" + page.Fields["HiddenFieldHarmID"] + "}}");
            }
            NoticeState.WaitUntil(() => true.Equals(_state.Notices().Rows[0]["OncePrinted"]));
        }

        [Fact]
        public void AReminderRecordsItsDateAndAFinalReminderMarksTheNoticePrinted()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            var bola = _state.Payer("Bola Ventures", _state.FirstLga);
            _state.Assess(ade, "Ade Stores", true, 1000m);
            _state.Assess(bola, "Bola Ventures", true, 300m);
            // The reminded notice is 1000 with 400 paid, so the reminder shows 600 outstanding.
            var reminded = _state.Notice(ade);
            var finalNotice = _state.Notice(bola);
            NoticeState.Pay(NoticeState.Reference(reminded), 400m);
            using (var site = _state.SignIn())
            {
                var list = InYear(site, "ViewHarmReport");
                var page = site.Post(list, "BtnInitiateDemandNoticeAction", new Dictionary<string, string>
                {
                    ["hfSelectedPayer"] = reminded.ToString(), ["DdlNoticeType"] = "FR01", ["DdlNoticeDay"] = Option(list, "DdlNoticeDay", "14")
                });
                Assert.Contains("PanelNoticed", page.Html);
                Assert.DoesNotContain("PanelHarmonized", page.Html);
                // The label shows the 14 days that were chosen.
                Assert.Equal("14", page.Text("LblAssRefNoNoticed"));
                Assert.Equal("600.00", page.Text("LblTotalNoticed"));
                site.Post(page, "BtnSetPrintedValue");

                page = site.Post(InYear(site, "ViewHarmReport"), "BtnInitiateDemandNoticeAction", new Dictionary<string, string>
                {
                    ["hfSelectedPayer"] = finalNotice.ToString(), ["DdlNoticeType"] = "FR02"
                });
                Assert.Contains("PanelFinalReminder", page.Html);
                Assert.Equal("300.00", page.Text("LblTotalFinalNoticed"));
                site.Post(page, "BtnSetPrintedValue");
            }

            // ReminderDate stays DBNull until it is recorded, and `is DateTime` is false until
            // then.
            NoticeState.WaitUntil(() => TestDb.Scalar("SELECT ReminderDate FROM HarmonizedGen WHERE HarmID = @h AND HAssRefNo = @r",
                ("@h", reminded), ("@r", NoticeState.Reference(reminded))) is DateTime);
            // Row 1 is the second notice, the one given the final reminder. Only that notice
            // becomes printed, while the plain reminder leaves row 0 unprinted.
            NoticeState.WaitUntil(() => true.Equals(_state.Notices().Rows[1]["OncePrinted"]));
            Assert.Equal(false, _state.Notices().Rows[0]["OncePrinted"]);
        }

        [Fact]
        public void ThePrintedNoticesAreListedForReprint()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            var bola = _state.Payer("Bola Ventures", _state.FirstLga);
            _state.Assess(ade, "Ade Stores", true, 1000m);
            _state.Assess(bola, "Bola Ventures", true, 300m);
            var printed = _state.Notice(ade);
            _state.Notice(bola);
            // Only the first notice is printed, so the reprint list holds 1 payer and 1,000.00.
            _state.Print(printed);
            using (var site = _state.SignIn())
            {
                var page = InYear(site, "RePrintDemandNotice");
                Assert.Equal("1", page.Text("Lblpayercount"));
                Assert.Equal("1,000.00", page.Text("LblAssAmt"));
                Assert.Contains(NoticeState.Services + "api/DisplayHarmonizedGeneratedReprintNoticeAjax/" + _state.InstitutionCode + "/" + NoticeState.Year + "/", page.Html);
                // With nothing selected, the post stays on the same page.
                Assert.Equal(page.Url, site.Post(page, "BtnInitiateClickAction", new Dictionary<string, string> { ["hfSelectedPayer"] = "" }).Url);

                page = site.Post(page, "BtnInitiateClickAction", new Dictionary<string, string> { ["hfSelectedPayer"] = printed.ToString() });
                Assert.EndsWith("/PrintHarmonized", page.Url.AbsolutePath);
                Assert.Equal(NoticeState.Reference(printed), page.Text("LblAssRefNo"));
            }
        }

        [Fact]
        public void ThePdfPageShowsTheNoticeOfTheSignedInState()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            _state.Assess(ade, "Ade Stores", true, 1000m, 20m);
            var notice = _state.Notice(ade);
            using (var site = _state.SignIn())
            {
                // The page takes the notice and the year from the query string.
                var page = site.Get("PrintHarmonizedReportPdf.aspx?harmId=" + notice + "&selectedYear=" + NoticeState.Year);
                Assert.Equal(NoticeState.Reference(notice), page.Text("LblAssRefNo"));
                Assert.Equal("1,020.00", page.Text("LblTotal"));
            }
        }

        /// <summary>A notice list in the tests' tax year: the lists open on the second of BindTaxYear's (latest first).</summary>
        private static SitePage InYear(SiteClient site, string path) =>
            ReportsTests.ChooseYear(site, path, Convert.ToInt32(NoticeState.Year), "Ddltaxyear");

        private static string Row(SitePage page, string assessment)
        {
            // This is the same pattern as in ViewAllHarm, using the cbSelect checkbox and an
            // assessment reference.
            var match = Regex.Match(page.Html, "name=\"([^\"]+\\$)cbSelect\"(?:(?!cbSelect).)*?>" + assessment + "<", RegexOptions.Singleline);
            Assert.True(match.Success, assessment + " is not listed");
            return match.Groups[1].Value;
        }

        private static string Option(SitePage page, string list, string text)
        {
            // Group 1 is the value attribute of the option in the named list whose text is the
            // given one.
            return page.Match("<select[^>]*name=\"" + list + "\".*?<option[^>]*value=\"([^\"]*)\">" + text + "</option>");
        }
    }
}
