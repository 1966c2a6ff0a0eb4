/*
 * Report and dashboard tests run against the running site and its services. Each test gets a fresh
 * ReportState, because xUnit builds a new ReportsTests object per test. That state inserts an
 * institution, a board, an agency and one user for each straight into the database. The test then
 * posts assessments, payments and demand notices to the services over HTTP, signs a user in and
 * reads a page. Since each state has its own institution code, figures counted per state hold only
 * that test's rows. Expected figures are sums of the amounts the test posted, traced next to each
 * assertion.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// A state of its own for the report tests, so that its figures hold only what a test made: a board (the harmonized
    /// agency, named as appSetting HarmonizedName) and an agency with numeric ministry codes, as the report pages pass them on, each with a user (the
    /// administrator's password). Assessments reach the online service's stand-in as the approval job posts them
    /// (api/Assessment), payments the collection's (payment/Add, MerchantCode the state's StateID).
    /// </summary>
    internal sealed class ReportState
    {
        /// <summary>
        /// Base address for every Post below; the environment variable wins, otherwise the local
        /// default is used.
        /// </summary>
        private static readonly Uri Services = new Uri(Environment.GetEnvironmentVariable("CBS_SERVICES_URL") ?? "http://127.0.0.1:5080/");
        /// <summary>
        /// Shared by every ReportState in the process and only ever increased through Interlocked,
        /// so its random start only sets where this run's codes begin.
        /// </summary>
        private static int _lastCode = new Random().Next(100000, 900000);
        /// <summary>
        /// The atomic increment gives each instance a distinct code even when tests run in
        /// parallel, e.g. a start of 123456 yields 123457, then 123458.
        /// </summary>
        public readonly int InstitutionCode = System.Threading.Interlocked.Increment(ref _lastCode);
        public readonly string StateId;
        public readonly long BoardMinId, AgencyMinId;
        public readonly string BoardCode, AgencyCode, BoardUser, AgencyUser;

        public ReportState()
        {
            // For code 123457 this is "R123457"; payments carry it as MerchantCode, while
            // assessments and notices carry the bare InstitutionCode.
            StateId = "R" + InstitutionCode;
            TestDb.Execute("INSERT INTO Institution (InstitutionCode, StateName, StateID) VALUES (@i, @n, @s)",
                ("@i", InstitutionCode), ("@n", "Report State " + InstitutionCode), ("@s", StateId));
            // String concatenation rather than arithmetic: 123457 gives ministry codes "1234571"
            // and "1234572", which stay distinct between states.
            BoardCode = InstitutionCode + "1";
            AgencyCode = InstitutionCode + "2";
            BoardMinId = TestDb.AddMinistry(InstitutionCode, "Board of Internal Revenue", BoardCode, true);
            AgencyMinId = TestDb.AddMinistry(InstitutionCode, "Agency " + InstitutionCode, AgencyCode, false);
            // Which of the two users signs in decides whether a page shows the whole state's
            // figures or only the agency's, as the paired using blocks in the tests assert.
            BoardUser = TestDb.AddStateUser(InstitutionCode, "Report State", BoardMinId, 2);
            AgencyUser = TestDb.AddStateUser(InstitutionCode, "Report State", AgencyMinId, 3);
        }

        /// <summary>
        /// Read from the clock on every access, unlike the cached ReportsTests.Year.
        /// </summary>
        public static int Year => DateTime.Today.Year;

        /// <summary>
        /// Returns a new client each call, so the caller owns it and disposes it with using; the
        /// institution code goes in as the third sign-in field.
        /// </summary>
        public SiteClient SignIn(string user)
        {
            var site = new SiteClient();
            site.SignIn(user, "Admin@123", InstitutionCode.ToString());
            return site;
        }

        /// <summary>An approved assessment of a new payer by the agency (its ministry code): one item per amount. Returns its reference.</summary>
        public string Assess(string minCode, int year, params decimal[] amounts)
        {
            // One reference for all items of this call; each item's ItemRefNo appends its 1-based
            // index, e.g. "RPT/ab12cd34ef/1" and ".../2" for two amounts.
            var refNo = "RPT/" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // A new UTIN per call makes each Assess a separate payer, so payer counts on the pages
            // equal the number of Assess calls in scope.
            var utin = "UT" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // With no amounts nothing is posted, yet a reference is still returned.
            for (var i = 0; i < amounts.Length; i++)
            {
                // The decimal is written into the JSON unquoted, as a number; both AssessAmount
                // and TotalLiabilities get the same value.
                Post("api/Assessment", $@"{{""ItemRefNo"":""{refNo}/{i + 1}"",""AssReposRefNo"":""{refNo}"",""MinCode"":""{minCode}"",
                    ""MinName"":""Agency {minCode}"",""MerchantCode"":""{InstitutionCode}"",""TaxYear"":""{year}"",""AgentUtin"":""{utin}"",
                    ""AgentName"":""Payer {utin}"",""RevenueName"":""Signage"",""AssessAmount"":{amounts[i]},""TotalLiabilities"":{amounts[i]}}}");
            }
            return refNo;
        }

        /// <summary>A payment through the collection (against refNo, or none when null) to the agency. Returns its reference.</summary>
        public string Pay(string refNo, decimal amount, string agencyCode, int year, DateTime? date = null)
        {
            // The payer ID sent is "P" plus this reference, which is the string the tests look for
            // in the page HTML.
            var payRef = "PAY" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // A null refNo interpolates as an empty string, which is how the payments without
            // assessment are sent; the date defaults to now, formatted to the second.
            Post("collection/api/collection/payment/Add", $@"{{""PaymentRefNumber"":""{payRef}"",""PaymentDate"":""{date ?? DateTime.Now:yyyy-MM-ddTHH:mm:ss}"",
                ""MerchantCode"":""{StateId}"",""TaxYear"":""{year}"",""AsstReferenceNumber"":""{refNo}"",""PayerId"":""P{payRef}"",
                ""PayerName"":""Payer {payRef}"",""Amount"":{amount},""AgencyCode"":""{agencyCode}"",""AgencyName"":""Agency {agencyCode}""}}");
            return payRef;
        }

        /// <summary>Puts the payer's items of the year into a demand notice, as the generate pages ask the online service.</summary>
        public void Notice(string refNo, int year)
        {
            // All items of one Assess share one UTIN, so the first row is enough; it must follow
            // the Assess call whose items it reads.
            var utin = Convert.ToString(TestDb.Scalar("SELECT AgentUTIN FROM CMBS_Service.Assessment_Items WHERE AssReposRefNo = @r LIMIT 1", ("@r", refNo)));
            Post("api/Harmonized", $@"{{""MerchantCode"":""{InstitutionCode}"",""TaxYear"":""{year}"",""AgentUtin"":""{utin}""}}");
        }

        private static void Post(string path, string json)
        {
            using (var http = new HttpClient { BaseAddress = Services })
            {
                // Blocks on the request; a failing status fails the test with the path and the
                // response body in the message.
                var response = http.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
                Assert.True(response.IsSuccessStatusCode, path + ": " + response.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>The repeater's link button (its postback target) on the row of the agency.</summary>
        public static string DetailsOf(SitePage page, string minCode)
        {
            // Finds the row text of the ministry code followed by " Agency", then lazily the first
            // LnkViewDetails postback after it; the apostrophes appear HTML-encoded as &#39; in
            // the page, so the captured target stops at the first ampersand.
            var match = Regex.Match(page.Html, Regex.Escape(minCode) + " Agency[^<]*<span[\\s\\S]*?__doPostBack\\(&#39;([^&]+LnkViewDetails)&#39;");
            Assert.True(match.Success, "agency " + minCode + " is not listed");
            return match.Groups[1].Value;
        }
    }

    /// <summary>Module: payment and assessment reports (Tiers/PaymentAssessmentReport) and the dashboard (~/StartPage).</summary>
    public class ReportsTests
    {
        private readonly ReportState _state = new ReportState();
        /// <summary>
        /// Read once when the class is first used, so every test in a run shares one year.
        /// </summary>
        private static readonly int Year = ReportState.Year;

        /// <summary>
        /// The year the dashboard and the assessment lists open on: the second of BindTaxYear's (latest first). The tests
        /// choose another year, as a change of the list is what runs its handler.
        /// </summary>
        private static readonly int StartYear = Convert.ToInt32(TestDb.Scalar("SELECT Year FROM TaxYear WHERE IsDeleted = 0 ORDER BY Year DESC LIMIT 1, 1"));

        /// <summary>
        /// Loads the page and posts it back with the list as event target, which runs the list's
        /// change handler; TotalPayments names its list "Ddltaxyear", hence the parameter.
        /// </summary>
        internal static SitePage ChooseYear(SiteClient site, string path, int year, string list = "DdlTaxYear")
        {
            var page = site.Get(path);
            return site.Post(page, null, new Dictionary<string, string> { [list] = year.ToString() }, list);
        }

        [Fact]
        public void AllAssessmentsSummaryTotalsEachAgencyForTheYearAndItsDetailsListTheAgencysAssessments()
        {
            // Year StartYear-1 holds a board assessment of 1,000 + 500 and an agency one of 2,000;
            // the 9,000 in StartYear-2 must stay out of every figure below.
            var first = _state.Assess(_state.BoardCode, StartYear - 1, 1000, 500);
            _state.Assess(_state.AgencyCode, StartYear - 1, 2000);
            _state.Assess(_state.AgencyCode, StartYear - 2, 9000);
            // Pays 600 against the board's assessment of 1,500.
            _state.Pay(first, 600, _state.BoardCode, StartYear - 1);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = ChooseYear(site, "AllAssessmentsSummary", StartYear - 1);
                // Two agencies are counted because both the board and the agency assessed in the
                // chosen year.
                Assert.Equal("2", page.Text("LblAgencycount"));
                // 1,000 + 500 + 2,000 = 3,500; the 9,000 of the other year is excluded.
                Assert.Equal("3,500.00", page.Text("LblAssAmt"));
                Assert.Equal("2", page.Text("LblAssItem"));
                Assert.Equal("600.00", page.Text("LblPayAmt"));
                // 3,500 assessed less 600 paid leaves 2,900.
                Assert.Equal("2,900.00", page.Text("Lblbalances"));
                // 42.86 is 1,500 / 3,500 rounded to two places.
                Assert.Contains(">42.86</span>%", page.Html);

                // Fires the board row's LnkViewDetails postback, which lands on the details page
                // for that ministry and year.
                var details = site.Post(page, null, null, ReportState.DetailsOf(page, _state.BoardCode));
                Assert.EndsWith("/AllAssessmentsDetails", details.Url.AbsolutePath);
                Assert.Equal("1,500.00", details.Text("LblAssAmt"));
                // The board's 1,500 less the 600 paid leaves 900.
                Assert.Equal("900.00", details.Text("Lblbalances"));
                Assert.Equal((StartYear - 1).ToString(), details.Text("LblshowAsstyear"));
                // The details page embeds the address its grid loads from, built from institution
                // code, year and ministry code.
                Assert.Contains($"api/DisplayAllAssessmentDetailsByMinistryAjax/{_state.InstitutionCode}/{StartYear - 1}/{_state.BoardCode}", details.Html);
            }
        }

        [Fact]
        public void FullyPaidAssessmentsListOnlyThosePaidInFullAndTheirDetails()
        {
            // One assessment of 1,500 paid in full and one of 800 with only 100 paid; only the
            // first may appear.
            var paid = _state.Assess(_state.AgencyCode, StartYear - 1, 1000, 500);
            var part = _state.Assess(_state.AgencyCode, StartYear - 1, 800);
            _state.Pay(paid, 1500, _state.AgencyCode, StartYear - 1);
            _state.Pay(part, 100, _state.AgencyCode, StartYear - 1);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = ChooseYear(site, "FullyPaidAssessments", StartYear - 1);
                // Only the fully paid 1,500 is summed; the part-paid 800 adds nothing.
                Assert.Equal("1,500.00", page.Text("LblAssAmt"));
                Assert.Equal("1", page.Text("Lblpayercount"));

                var details = site.Post(page, null, null, ReportState.DetailsOf(page, _state.AgencyCode));
                Assert.EndsWith("/FullyPaidAsstDetails", details.Url.AbsolutePath);
                Assert.Contains(paid, details.Html);
                Assert.DoesNotContain(part, details.Html);
                // Total assessed and total paid are equal on a fully paid list, both 1,500.
                Assert.Matches("Total: <span[^>]*LblTotalAss\">1,500.00</span> <span[^>]*LblAmtPaid\">1,500.00</span>", details.Html);
            }
        }

        [Fact]
        public void PartiallyPaidAssessmentsListThoseWithABalanceAndTheirDetails()
        {
            // A 700 assessment settled in full and a 2,000 assessment with 500 paid; only the
            // second counts as partial.
            var paid = _state.Assess(_state.BoardCode, StartYear - 1, 700);
            var part = _state.Assess(_state.BoardCode, StartYear - 1, 1000, 1000);
            _state.Pay(paid, 700, _state.BoardCode, StartYear - 1);
            _state.Pay(part, 500, _state.BoardCode, StartYear - 1);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = ChooseYear(site, "PartiallyPaidAssessments", StartYear - 1);
                // 1,000 + 1,000 from the part-paid assessment; 2,000 less 500 paid leaves the
                // 1,500 balance asserted next.
                Assert.Equal("2,000.00", page.Text("LblAssAmt"));
                Assert.Equal("1,500.00", page.Text("Lblbalances"));

                var details = site.Post(page, null, null, ReportState.DetailsOf(page, _state.BoardCode));
                Assert.EndsWith("/PartiallyPaidAsstDetails", details.Url.AbsolutePath);
                Assert.Contains(part, details.Html);
                Assert.DoesNotContain(paid, details.Html);
                Assert.Matches("LblAmtPaid\">500.00</span> <span[^>]*LblTotalUnpaidAmt\">1,500.00</span>", details.Html);
            }
        }

        [Fact]
        public void UnpaidAssessmentsOfTheUsersAgencyInTheLatestNoticeYearAndTheirDetails()
        {
            // In Year-1 the board has 1,200 unpaid with a demand notice, 800 with a payment of
            // 100, and the agency has 300; only the notice makes Year-1 a year the page can open
            // on.
            var unpaid = _state.Assess(_state.BoardCode, Year - 1, 1200);
            var part = _state.Assess(_state.BoardCode, Year - 1, 800);
            var other = _state.Assess(_state.AgencyCode, Year - 1, 300);
            _state.Pay(part, 100, _state.BoardCode, Year - 1);
            _state.Notice(unpaid, Year - 1);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("UnpaidAssessment");
                // The page opens on the year of the notice, not the current year.
                Assert.Equal((Year - 1).ToString(), page.Fields["DdlTaxYear"]);
                // Only the 1,200 is summed; the part-paid 800 and the agency's 300 are left out.
                Assert.Equal("1,200.00", page.Text("LblAssAmt"));
                Assert.Equal("2", page.Text("Lblpayercount"));
                // The board user's list must not show the agency's row at all.
                Assert.DoesNotContain(_state.AgencyCode + " Agency", page.Html);

                var details = site.Post(page, null, null, ReportState.DetailsOf(page, _state.BoardCode));
                Assert.EndsWith("/UnpaidAssessmentsDetail", details.Url.AbsolutePath);
                Assert.Contains(unpaid, details.Html);
                Assert.DoesNotContain(part, details.Html);
                Assert.DoesNotContain(other, details.Html);
            }
        }

        [Fact]
        public void UnpaidAssessmentsWithoutAnyDemandNoticeYearSayThereIsNoYear()
        {
            // An assessment exists but no notice was issued, so the page has no year to open on
            // and leaves its totals empty.
            _state.Assess(_state.BoardCode, Year, 1200);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("UnpaidAssessment");
                Assert.Equal("Select a valid tax year.", page.Text("LblMsg"));
                Assert.Equal("", page.Text("LblAssAmt"));
            }
        }

        [Fact]
        public void DetailsPageOpenedWithoutChoosingAnAgencyGoesToTheErrorPage()
        {
            using (var site = _state.SignIn(_state.BoardUser))
            {
                // Opening a details page directly, without the postback that picks a ministry,
                // sends the browser to the error page.
                Assert.EndsWith("/Issues", site.Get("FullyPaidAsstDetails").Url.AbsolutePath);
            }
        }

        [Fact]
        public void PaymentInExcessListsWhatIsPaidBeyondTheAssessment()
        {
            // The first assessment of 1,000 gets 800 + 450 = 1,250, that is 250 beyond it; the
            // second gets exactly its 400 and must not be listed.
            var over = _state.Assess(_state.BoardCode, Year, 1000);
            var exact = _state.Assess(_state.BoardCode, Year, 400);
            _state.Pay(over, 800, _state.BoardCode, Year);
            _state.Pay(over, 450, _state.BoardCode, Year);
            _state.Pay(exact, 400, _state.BoardCode, Year);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("PaymentInExcess");
                Assert.Contains(over, page.Html);
                Assert.DoesNotContain(exact, page.Html);
                Assert.Equal("1,250.00", page.Text("LblPayAmt"));
                Assert.Equal("250.00", page.Text("LblTotalUnpaid"));
            }
        }

        [Fact]
        public void TotalPaymentsCountAndSumTheStatesPaymentsOfTheChosenYear()
        {
            // Year gets 300 against an assessment and 200 without one, to different ministries; 50
            // goes to Year-1.
            var refNo = _state.Assess(_state.BoardCode, Year, 1000);
            var first = _state.Pay(refNo, 300, _state.BoardCode, Year);
            var second = _state.Pay(null, 200, _state.AgencyCode, Year);
            var lastYear = _state.Pay(null, 50, _state.AgencyCode, Year - 1);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("TotalPayments");
                // The board user counts both of the year's payments, 300 + 200 = 500, whichever
                // ministry received them.
                Assert.Equal("2", page.Text("LblAmtCount"));
                Assert.Equal("500.00", page.Text("LblPayAmt"));
                Assert.Contains("P" + first, page.Html);
                Assert.Contains("P" + second, page.Html);

                // Switching the list to Year-1 leaves only the payment of 50.
                var before = ChooseYear(site, "TotalPayments", Year - 1, "Ddltaxyear");
                Assert.Equal("1", before.Text("LblAmtCount"));
                Assert.Contains("P" + lastYear, before.Html);
            }
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var page = site.Get("TotalPayments");
                // The agency user sees only the 200 paid to its own code.
                Assert.Equal("200.00", page.Text("LblPayAmt"));
                Assert.Contains("P" + second, page.Html);
                Assert.DoesNotContain("P" + first, page.Html);
            }
        }

        [Fact]
        public void TodaysPaymentsCountOnlyThoseMadeToday()
        {
            // Two payments dated now, 300 + 120 = 420, and one of 999 dated two days back, which
            // must be left out.
            var board = _state.Pay(null, 300, _state.BoardCode, Year);
            var agency = _state.Pay(null, 120, _state.AgencyCode, Year);
            var earlier = _state.Pay(null, 999, _state.BoardCode, Year, DateTime.Now.AddDays(-2));
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("TotalTodaysPayment");
                Assert.Equal("2", page.Text("LblAmtCount"));
                Assert.Equal("420.00", page.Text("LblPayAmt"));
                Assert.Contains("P" + board, page.Html);
                Assert.DoesNotContain("P" + earlier, page.Html);
            }
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                // The agency user sees only its own 120.
                var page = site.Get("TotalTodaysPayment");
                Assert.Equal("120.00", page.Text("LblPayAmt"));
                Assert.Contains("P" + agency, page.Html);
                Assert.DoesNotContain("P" + board, page.Html);
            }
        }

        [Fact]
        public void PaymentsWithoutAssessmentShowTheirCountAndTotal()
        {
            // The 1,000 payment has an assessment reference; the 350 and 150 payments have none,
            // so the board counts 2 and sums 500.
            var refNo = _state.Assess(_state.BoardCode, Year, 1000);
            var onAssessment = _state.Pay(refNo, 1000, _state.BoardCode, Year);
            var without = _state.Pay(null, 350, _state.AgencyCode, Year);
            var boardWithout = _state.Pay(null, 150, _state.BoardCode, Year);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("TotalWhtOutPayments");
                Assert.Equal("2", page.Text("LblAmtCount"));
                Assert.Equal("500.00", page.Text("LblPayAmt"));
                Assert.Contains("P" + without, page.Html);
                Assert.DoesNotContain("P" + onAssessment, page.Html);
            }
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                // The agency user sees only its own 350 without assessment, not the board's 150.
                var page = site.Get("TotalWhtOutPayments");
                Assert.Equal("350.00", page.Text("LblPayAmt"));
                Assert.Contains("P" + without, page.Html);
                Assert.DoesNotContain("P" + boardWithout, page.Html);
            }
        }

        [Fact]
        public void PayerPaymentLedgerListSumsTheLedgerPerPayerAndAgencyForTheBoardAndOnlyItsOwnForAnAgency()
        {
            // Two new payers so the ledger rows can be told apart in the JSON.
            var boardPayer = "UT" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var agencyPayer = "UT" + Guid.NewGuid().ToString("N").Substring(0, 10);
            foreach (var (utin, minId, debit, credit) in new[] { (boardPayer, _state.BoardMinId, 1500m, 0m), (boardPayer, _state.BoardMinId, 0m, 400m),
                         (agencyPayer, _state.AgencyMinId, 900m, 0m) })
            {
                // Balance is stored as 0, so the 1,100 asserted later (1,500 debit less 400
                // credit) must be computed by the list, not read from the rows.
                TestDb.Execute(@"INSERT INTO PayaPaymentLedger (AgentUTIN, AssessmentRefNo, Narration, Debit, Credit, Balance, MinID, MerchantCode, CreatedBy)
                    VALUES (@u, 'RPT/L', 'Signage', @d, @c, 0, @m, @i, 'admin')",
                    ("@u", utin), ("@d", debit), ("@c", credit), ("@m", minId), ("@i", _state.InstitutionCode.ToString()));
            }
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("PayerPaymentLedgerList");
                // For the board user the page builds the address with "null" in place of a
                // ministry ID.
                Assert.Contains("/GetPayerPaymentLedgerList/null?institutionCode=" + _state.InstitutionCode, page.Html);
                var all = site.Get("api/assessment/GetPayerPaymentLedgerList/null?institutionCode=" + _state.InstitutionCode).Html;
                Assert.Contains($"\"AgentUTIN\":\"{boardPayer}\"", all);
                // The board payer's two rows come back as one record: debit 1,500, credit 400,
                // balance 1,100; the pattern accepts trailing zero decimals.
                Assert.Matches($"\"AgentUTIN\":\"{boardPayer}\"[^}}]*\"Debit\":1500(\\.0+)?,\"Credit\":400(\\.0+)?,\"Balance\":1100", all);
                Assert.Contains(agencyPayer, all);
            }
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                // For an agency user the page puts its own MinID in the address, and that address
                // returns only that agency's payers.
                Assert.Contains($"/GetPayerPaymentLedgerList/{_state.AgencyMinId}?", site.Get("PayerPaymentLedgerList").Html);
                var own = site.Get($"api/assessment/GetPayerPaymentLedgerList/{_state.AgencyMinId}?institutionCode={_state.InstitutionCode}").Html;
                Assert.Contains(agencyPayer, own);
                Assert.DoesNotContain(boardPayer, own);
            }
        }

        [Fact]
        public void PayerPendingAsstStatusListsThePayersStillOwingInTheNoticeYear()
        {
            // Year-1 holds the agency's 1,000 with 250 paid and notice issued, its 600 paid in
            // full, and a board assessment of 400 with a notice and no payment.
            var owing = _state.Assess(_state.AgencyCode, Year - 1, 1000);
            var paid = _state.Assess(_state.AgencyCode, Year - 1, 600);
            _state.Pay(owing, 250, _state.AgencyCode, Year - 1);
            _state.Pay(paid, 600, _state.AgencyCode, Year - 1);
            _state.Notice(owing, Year - 1);
            _state.Notice(_state.Assess(_state.BoardCode, Year - 1, 400), Year - 1);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("PayerPendingAsstStatus");
                Assert.Equal("HARMONIZED DEPARTMENT", page.Text("lblAsstAmtName"));
                // The board sees both payers still owing: 750 + 400 = 1,150.
                Assert.Equal("2", page.Text("LblAssItem"));
                Assert.Equal("1,150.00", page.Text("Lblbalances"));
            }
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var page = site.Get("PayerPendingAsstStatus");
                // The agency user's heading is its ministry name in upper case, e.g. "AGENCY
                // 1234572".
                Assert.Equal(("Agency " + _state.AgencyCode).ToUpper(), page.Text("lblAsstAmtName"));
                Assert.Equal("1", page.Text("LblAssItem"));
                // The agency sees only its own 1,000 less 250 = 750.
                Assert.Equal("750.00", page.Text("Lblbalances"));
            }
        }

        [Fact]
        public void DashboardShowsTheBoardsFiguresForTheYearAndAnotherYearsOnChange()
        {
            // In StartYear the board assesses 1,000 and receives 1,200 on it; the agency assesses
            // 700 and receives 300 without assessment; 40 goes to StartYear-1.
            var printed = _state.Assess(_state.BoardCode, StartYear, 1000);
            _state.Assess(_state.AgencyCode, StartYear, 700);
            _state.Pay(printed, 1200, _state.BoardCode, StartYear);
            _state.Pay(null, 300, _state.AgencyCode, StartYear);
            _state.Pay(null, 40, _state.AgencyCode, StartYear - 1);
            _state.Notice(printed, StartYear);
            // Flags the state's notice as printed, which the dashboard needs before it counts the
            // assessment as completed.
            TestDb.Execute("UPDATE CMBS_Service.HarmonizedNotice SET OncePrinted = 1 WHERE InstitutionCode = @i", ("@i", _state.InstitutionCode.ToString()));
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("StartPage");
                Assert.Equal(StartYear.ToString(), page.Fields["DdlTaxYear"]);
                // Two users exist for the state, the board's and the agency's.
                Assert.Equal("2", page.Text("LblUserCount"));
                Assert.Equal("2", page.Text("LblAssRaised"));
                Assert.Equal("1", page.Text("lblAsstCompletedCount"));
                Assert.Equal("1,000.00", page.Text("lblMinAssRaised"));
                // 1,200 + 300 paid in the year, over two payments.
                Assert.Equal("1,500.00", page.Text("LblGlobalPay"));
                Assert.Equal("2", page.Text("lblGlobalPayCount"));
                Assert.Equal("1,200.00", page.Text("LblPayAmt"));
                Assert.Equal("300.00", page.Text("LblPayAmtNoAsst"));
                Assert.Equal("1,500.00", page.Text("lblTodayPayments"));
                // The 1,200 paid on a 1,000 assessment exceeds it by 200.
                Assert.Equal("200.00", page.Text("lblExcessPayAnalysis"));
                // Nothing was paid on the agency's 700, so all of it is still expected.
                Assert.Equal("700.00", page.Text("lblExpectedPayment"));
                Assert.Contains("\"Monthno\":\"Paid\",\"Color\":null,\"Assessment\":1000.0,\"Payment\":1200.0", page.Html);
                Assert.Contains("\"CurrentYearSum\":1500.00", page.Html);

                // Posts the dashboard's own list rather than reloading the page, so the handler
                // recomputes the figures for StartYear-1: only the 40, and no assessments.
                var before = site.Post(page, null, new Dictionary<string, string> { ["DdlTaxYear"] = (StartYear - 1).ToString() }, "DdlTaxYear");
                Assert.Equal("40.00", before.Text("LblGlobalPay"));
                Assert.Equal("0", before.Text("LblAssRaised"));
                Assert.Contains("\"PrevYearSum\":0.00,\"CurrentYearSum\":40.00", before.Html);
            }
        }

        [Fact]
        public void DashboardOfAnAgencyShowsOnlyItsOwnFiguresAndGraphs()
        {
            // The agency assesses 900 and is paid 400 on it plus 70 without assessment; the
            // board's 5,000 assessment and payment must not reach the agency's figures.
            var own = _state.Assess(_state.AgencyCode, StartYear, 900);
            _state.Assess(_state.BoardCode, StartYear, 5000);
            _state.Pay(own, 400, _state.AgencyCode, StartYear);
            _state.Pay(null, 70, _state.AgencyCode, StartYear);
            _state.Pay(null, 5000, _state.BoardCode, StartYear);
            // A matching approved assessment row for the agency, 900 liable and 400 paid in
            // StartYear, from which the agency's graph data below is drawn.
            TestDb.Execute(@"INSERT INTO PayerAssessDetails (AssReposRefNo, AgentUTIN, RevenueName, Total_Liabilities, AmountPaid, TaxYear, MinID,
                    InstitutionCode, IsApproved)
                VALUES (@r, 'UTLOCAL', 'Signage', 900, 400, @y, @m, @i, 1)",
                ("@r", own), ("@y", StartYear.ToString()), ("@m", _state.AgencyMinId), ("@i", _state.InstitutionCode));
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var page = site.Get("StartPage");
                Assert.Equal("1", page.Text("LblAssRaisedMin"));
                // 400 + 70 = 470; the board's 5,000 is excluded.
                Assert.Equal("470.00", page.Text("LblGlobalPay"));
                Assert.Equal("400.00", page.Text("LblPayAmt"));
                Assert.Equal("70.00", page.Text("LblPayAmtNoAsst"));
                // The board's graph element is absent from an agency's dashboard.
                Assert.DoesNotContain("id=\"GraphData\"", page.Html);
                Assert.Contains($"{{\"ValueId\":{StartYear},\"AssTaxyear\":\"{StartYear}\",\"Monthno\":\"{StartYear}\",\"Assessment\":900.00,\"Payment\":400.00}}", page.Html);
                Assert.Contains("\"ValueId\":4,\"Monthno\":\"Paid\"", page.Html);
            }
        }

        [Fact]
        public void FunnelPageMethodGivesTheFourStagesOfEveryAssessmentLine()
        {
            using (var site = _state.SignIn(_state.BoardUser))
            {
                // Calls the page method directly; its JSON result arrives as a string inside the
                // response, so the quotes around each stage name come back escaped.
                var answer = site.CallPageMethod("Tiers/Index.aspx", "AssItemFunnelValueMinTest", "{}");
                foreach (var stage in new[] { "Raised", "Approved", "Harmonized", "Paid" })
                {
                    Assert.Contains("\\\"Monthno\\\":\\\"" + stage + "\\\"", answer);
                }
            }
        }
    }
}
