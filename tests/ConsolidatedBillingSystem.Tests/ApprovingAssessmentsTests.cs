/*
 * Tests for the assessment approval pages and the services behind them. Each test builds its own
 * institution through AssessmentState, which inserts rows with TestDb or raises assessments
 * through AssessRepositoryService. The test then signs in a SiteClient as the board or agency
 * user, reads a page and posts its form or postback. Last, it checks the stored headers, lines,
 * ledger and mapped payers. Pages find an assessment's row by its hidden AssReposID field.
 * Checkbox and reason fields are then posted under that row's control name prefix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// A state of its own for the assessment pages' tests, so that their lists hold only what a test made: a board
    /// (harmonized agency) and an agency, each with a user (the administrator's password), and the payers and
    /// assessments (two lines each) the tests raise.
    /// </summary>
    internal sealed class AssessmentState
    {
        /// <summary>
        /// Starts at a random number from 10000 to 79999, and each new state takes the next one
        /// through Interlocked.Increment. Concurrent test classes therefore get distinct
        /// institution codes, for example 42001 then 42002.
        /// </summary>
        private static int _lastCode = new Random().Next(10000, 80000);
        /// <summary>
        /// The field initializer runs before the constructor body, so the inserts below can already
        /// use the code.
        /// </summary>
        public readonly int InstitutionCode = System.Threading.Interlocked.Increment(ref _lastCode);
        public readonly long BoardMinId, AgencyMinId;
        public readonly string BoardUser, AgencyUser;

        /// <summary>
        /// Order matters: the institution row comes first, and the two users need the ministry ids
        /// that AddMinistry returns. Only the board ministry is inserted with the flag true. The
        /// board user gets level 2 and the agency user level 3.
        /// </summary>
        public AssessmentState()
        {
            TestDb.Execute("INSERT INTO Institution (InstitutionCode, StateName, StateID) VALUES (@i, @n, @s)",
                ("@i", InstitutionCode), ("@n", "Test State " + InstitutionCode), ("@s", "T" + InstitutionCode));
            BoardMinId = TestDb.AddMinistry(InstitutionCode, "Board " + InstitutionCode, "B" + InstitutionCode, true);
            AgencyMinId = TestDb.AddMinistry(InstitutionCode, "Agency " + InstitutionCode, "A" + InstitutionCode, false);
            BoardUser = TestDb.AddStateUser(InstitutionCode, "Test State", BoardMinId, 2);
            AgencyUser = TestDb.AddStateUser(InstitutionCode, "Test State", AgencyMinId, 3);
        }

        /// <summary>
        /// The returned client is disposed by the caller; every test wraps it in a using block.
        /// </summary>
        public SiteClient SignIn(string user)
        {
            var site = new SiteClient();
            site.SignIn(user, "Admin@123", InstitutionCode.ToString());
            return site;
        }

        /// <summary>Raises an assessment of the payer (a new one when agentId is 0) with two lines: 1,000 + 500 unpaid, and 2,000.</summary>
        public Assessment Assess(long minId, int year, bool approved = false, long agentId = 0, int? institutionCode = null)
        {
            // With an existing payer, the UTIN is read from Payer so the header and lines carry
            // the same one. Otherwise a new one is made first, because NewPayer needs it.
            var utin = agentId == 0 ? "UT" + Guid.NewGuid().ToString("N").Substring(0, 10) : (string)TestDb.Scalar("SELECT AgentUTIN FROM Payer WHERE AgentID = @a", ("@a", agentId));
            if (agentId == 0)
            {
                agentId = NewPayer(utin);
            }
            var refNo = "ASS/" + Guid.NewGuid().ToString("N").Substring(0, 10);
            // The header takes its TaxYearID from the TaxYear row of the given year, and uses the
            // institution code as the merchant code too. institutionCode lets a test file the
            // assessment under a different institution than this state's. The trailing SELECT
            // returns the new AssReposID.
            var id = Convert.ToInt64(TestDb.Scalar(
                @"INSERT INTO AssessRepository (AssReposRefNo, TaxYearID, TaxYear, AgentID, AgentUTIN, AgentName, MinID, InstitutionCode,
                      MerchantCode, TotalAmount, UnpaidLiabilities, Total, IsApproved, Createdby, CreatedByID)
                  VALUES (@r, (SELECT TaxYearID FROM TaxYear WHERE Year = @y), @y, @a, @u, @n, @m, @i, @i, 3000, 500, 3500, @ap, 'admin', 1);
                  SELECT LAST_INSERT_ID();",
                ("@r", refNo), ("@y", year), ("@a", agentId), ("@u", utin), ("@n", "Payer " + utin), ("@m", minId),
                ("@i", institutionCode ?? InstitutionCode), ("@ap", approved)));
            // Two lines come from a derived table: /1 is Signage, Level1, category 21, 1,000 + 500
            // = 1,500, and /2 is Hawking, Level2, category 22, 2,000 + 0. Each RevenueRefNo is the
            // header's ref number plus the line suffix. The two totals add up to the header's
            // 3,500.
            TestDb.Execute(
                @"INSERT INTO PayerAssessDetails (AssReposID, AssReposRefNo, AgentID, AgentUTIN, AgentName, RevenueName, Alias, RevdespID,
                      CategoryID, CategoryName, LocationName, RevenueRefNo, Amount, UnpaidLiabilities, Total_Liabilities,
                      OutStandingLiabilities, TaxYearID, TaxYear, MinID, InstitutionCode, IsApproved, Createdby)
                  SELECT @id, @r, @a, @u, @n, x.RevenueName, x.Alias, x.RevdespID, x.CategoryID, 'Small', 'Ikeja', CONCAT(@r, x.Line),
                      x.Amount, x.Unpaid, x.Amount + x.Unpaid, x.Amount + x.Unpaid, (SELECT TaxYearID FROM TaxYear WHERE Year = @y), @y, @m,
                      @i, @ap, 'admin'
                  FROM (SELECT '/1' AS Line, 'Signage' AS RevenueName, 'Level1' AS Alias, 11 AS RevdespID, 21 AS CategoryID,
                               1000 AS Amount, 500 AS Unpaid
                        UNION ALL SELECT '/2', 'Hawking', 'Level2', 12, 22, 2000, 0) x",
                ("@id", id), ("@r", refNo), ("@a", agentId), ("@u", utin), ("@n", "Payer " + utin), ("@y", year), ("@m", minId),
                ("@i", institutionCode ?? InstitutionCode), ("@ap", approved));
            return new Assessment(id, refNo, agentId, utin);
        }

        /// <summary>
        /// Inserts the payer under this institution, with the same value as its merchant code, and
        /// returns the new AgentID.
        /// </summary>
        private long NewPayer(string utin)
        {
            return Convert.ToInt64(TestDb.Scalar(
                @"INSERT INTO Payer (AgentUTIN, AgentName, PresentAddress, PhoneNO, Email, InstitutionCode, MerchantCode)
                  VALUES (@u, @n, '1 Test Road', '0800', 'payer@localhost', @i, @i); SELECT LAST_INSERT_ID();",
                ("@u", utin), ("@n", "Payer " + utin), ("@i", InstitutionCode)));
        }

        /// <summary>
        /// A revenue head of the agency with a rate of the frequency (1 one-off, 2 annual) for each sub-category of its
        /// category Shops; returns the head and the rates' RevdespIDs.
        /// </summary>
        public (long RevenueId, long[] Rates) NewRates(params (int Frequency, string SubCategory)[] rates)
        {
            // One revenue head is made under the agency for the whole call; every rate below hangs
            // off it.
            var revenueId = Convert.ToInt64(TestDb.Scalar("INSERT INTO RevenueName (RevenueCode, RevenueName, MinID) VALUES ('TP', 'Trade permit', @m); SELECT LAST_INSERT_ID();",
                ("@m", AgencyMinId)));
            // ToArray forces the lazy Select to run, so the rows are inserted in the order given
            // and the returned ids line up with the arguments. For example, (1, "Kiosk"), (2,
            // "Stall") gives Rates[0] for Kiosk.
            return (revenueId, rates.Select(rate =>
            {
                // Each rate is an approved setup description whose alias is the sub-category and
                // whose FrequencyID is the given frequency.
                var revdespId = Convert.ToInt64(TestDb.Scalar(
                    "INSERT INTO RevenueSetUpDescription (RevenueID, Alias, FrequencyID, MinID, InstitutionCode, IsApproved) VALUES (@r, @s, @f, @m, @i, 1); SELECT LAST_INSERT_ID();",
                    ("@r", revenueId), ("@s", rate.SubCategory), ("@f", rate.Frequency), ("@m", AgencyMinId), ("@i", InstitutionCode)));
                // Links the setup to category Shops, with the sub-category as its category type.
                TestDb.Execute("INSERT INTO RevenueCatTypeSetupDetails (RevdespID, RevenueID, CategoryName, CategoryType, MinID, InstitutionCode) VALUES (@d, @r, 'Shops', @s, @m, @i)",
                    ("@d", revdespId), ("@r", revenueId), ("@s", rate.SubCategory), ("@m", AgencyMinId), ("@i", InstitutionCode));
                return revdespId;
            }).ToArray());
        }

        /// <summary>
        /// Raises an assessment of a new payer by the agency for 2025 through AssessRepositoryService, as the pages do: a line
        /// of 1,000 for each rate (RevdespID, as ~/PayerCreate sends its setups) or, typed, for each sub-category of the
        /// revenue head's category Shops (as ~/RegisterAssessment sends them); returns it.
        /// </summary>
        public Assessment Raise(long revenueId, bool typed, params object[] lines)
        {
            // The header total is 1,000 per line with nothing unpaid, so two lines give 2,000.
            var utin = "UT" + Guid.NewGuid().ToString("N").Substring(0, 10);
            var header = new AssessRepository
            {
                TaxYearId = Convert.ToInt32(TestDb.Scalar("SELECT TaxYearID FROM TaxYear WHERE Year = 2025")), TaxYear = "2025", Year = 2025,
                AgentId = NewPayer(utin), AgentUtin = utin, AgentName = "Payer " + utin, PhoneNumber = "0800", EmailAddress = "payer@localhost",
                MinId = AgencyMinId, InstitutionCode = InstitutionCode, MerchantCode = InstitutionCode.ToString(), RevLocAddress = "1 Test Road",
                AsstLocation = "Test State", Total = 1000 * lines.Length, TotalAmount = 1000 * lines.Length, TotalUpaidLiabilities = 0,
                MaxApprovedCount = 1, Createdby = "admin", CreatedById = 1
            };
            var table = new DataTable();
            // The two table shapes differ in how a line is named. The typed one carries the
            // sub-category in CategoryType; the other carries the RevdespID and a zero RevPayerID.
            foreach (var column in typed ? new[] { "RevenueID", "RevenueName", "AliasName", "Amount", "RefIdentity", "CategoryName", "CategoryType" }
                                         : new[] { "RevenueID", "RevdespID", "RevPayerID", "RevenueName", "AliasName", "Amount", "UnpaidLiabilities" })
            {
                table.Columns.Add(column);
            }
            foreach (var line in lines)
            {
                // Each argument fills the column that names the line: CategoryType when typed,
                // RevdespID otherwise. Every line is 1,000.
                table.Rows.Add(typed ? new object[] { revenueId, "Trade permit", "Annual Fee", 1000m, "", "Shops", line }
                                     : new object[] { revenueId, line, 0, "Trade permit", "Permit", 1000m, 0m });
            }
            var service = new AssessRepositoryService();
            // The typed table goes to ManualBulkInsert and the other to BulkInsert. A false Status
            // fails the test at once.
            Assert.True((typed ? service.AssessRepository_ManualBulkInsert(header, table) : service.AssessRepository_BulkInsert(header, table)).Status);
            // The payer was made just above, so its AgentID finds exactly the header this call
            // raised.
            var row = TestDb.Select("SELECT AssReposID, AssReposRefNo FROM AssessRepository WHERE AgentID = @a", ("@a", header.AgentId)).Rows[0];
            return new Assessment((long)row[0], (string)row[1], header.AgentId, utin);
        }

        /// <summary>The repeater row (its control name prefix) that holds the assessment.</summary>
        public static string Row(SitePage page, long assReposId)
        {
            // Group 1 is the field name up to and including its last "$", which is the row's
            // control prefix. The closing quote after the id keeps 12 from matching 123. Callers
            // append names such as "cbSelect" to reach the same row's other controls.
            var match = Regex.Match(page.Html, "name=\"([^\"]+\\$)HiddenAssReposID\"[^>]*value=\"" + assReposId + "\"");
            Assert.True(match.Success, "assessment " + assReposId + " is not listed");
            return match.Groups[1].Value;
        }

        /// <summary>
        /// Returns the full header row; a missing id throws on Rows[0] instead of returning null.
        /// </summary>
        public static DataRow Header(long assReposId)
        {
            return TestDb.Select("SELECT * FROM AssessRepository WHERE AssReposID = @id", ("@id", assReposId)).Rows[0];
        }
    }

    /// <summary>
    /// An immutable record of what a test needs later: the id for database checks, the ref number
    /// for page text, and the payer for ledger and mapping queries.
    /// </summary>
    internal sealed class Assessment
    {
        public Assessment(long id, string refNo, long agentId, string utin)
        {
            Id = id;
            RefNo = refNo;
            AgentId = agentId;
            Utin = utin;
        }

        public long Id { get; }
        public string RefNo { get; }
        public long AgentId { get; }
        public string Utin { get; }
    }

    /// <summary>Module: approving assessments (~/AssessPayerApp, ~/ApprovalNonAnnualPayerAsst, ~/UnAppPayerAsst,
    /// ~/DisapprovedAssessment, ~/PendingAsstStatus, ~/MinistryClearance, ~/PendingAsstDetails).</summary>
    public class ApprovingAssessmentsTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test gets a fresh institution,
        /// ministries and users.
        /// </summary>
        private readonly AssessmentState _state = new AssessmentState();

        [Fact]
        public void ApprovingTwoAssessmentsPostsTheirLinesToTheLedgerAndMapsThePayers()
        {
            // Both assessments are unapproved and belong to the agency, so both are listed on the
            // agency's approval page.
            var first = _state.Assess(_state.AgencyMinId, 2025);
            var second = _state.Assess(_state.AgencyMinId, 2025);
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var page = site.Get("AssessPayerApp");
                // Ticks both rows' checkboxes in one post of the approve button.
                var done = site.Post(page, "Btnapprd", new Dictionary<string, string>
                {
                    [AssessmentState.Row(page, first.Id) + "cbSelect"] = "on",
                    [AssessmentState.Row(page, second.Id) + "cbSelect"] = "on"
                });
                Assert.Equal("Assessment approved successfully", done.Text("LblMsg"));
            }

            // Each payer gets two ledger rows in line order. The first debits line /1's 1,500 with
            // the narration alias "of" revenue name. The second leaves a running balance of 1,500
            // + 2,000 = 3,500.
            foreach (var assessment in new[] { first, second })
            {
                Assert.True((bool)AssessmentState.Header(assessment.Id)["IsApproved"]);
                var ledger = TestDb.Select("SELECT Narration, Debit, Balance FROM PayaPaymentLedger WHERE AgentUTIN = @u ORDER BY PPayID", ("@u", assessment.Utin));
                Assert.Equal(2, ledger.Rows.Count);
                Assert.Equal("Level1 of Signage", ledger.Rows[0]["Narration"]);
                Assert.Equal(1500m, ledger.Rows[0]["Debit"]);
                Assert.Equal(3500m, ledger.Rows[1]["Balance"]);
                // Approval also maps the payer to the approving agency as an undeleted, not yet
                // pushed row.
                Assert.Equal(_state.AgencyMinId, Convert.ToInt64(TestDb.Scalar(
                    "SELECT MinID FROM MappedPayer WHERE AgentUTIN = @u AND IsDeleted = 0 AND IsPushedOnline = 0", ("@u", assessment.Utin))));
            }
        }

        [Fact]
        public void DisapprovalNeedsASelectionAndAReasonAndTakesTheAssessmentOut()
        {
            var assessment = _state.Assess(_state.AgencyMinId, 2025);
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var page = site.Get("AssessPayerApp");
                // The form is posted three times: with nothing ticked, ticked without a reason,
                // then with both. Only the last disapproves.
                Assert.Equal("Please make a valid selection.", site.Post(page, "Btndisapprd").Text("LblMsg"));
                var row = AssessmentState.Row(page, assessment.Id);
                Assert.Equal("Please add a reason for disapproving respectively",
                    site.Post(page, "Btndisapprd", new Dictionary<string, string> { [row + "cbSelect"] = "on" }).Text("LblMsg"));
                var done = site.Post(page, "Btndisapprd", new Dictionary<string, string> { [row + "cbSelect"] = "on", [row + "TxtReason"] = "Wrong location" });
                Assert.Equal("Assessment disapproved successfully", done.Text("LblMsg"));
            }

            // Disapproval marks the header deleted and stores the reason. It also marks both of
            // its lines deleted, hence the count of 2.
            var header = AssessmentState.Header(assessment.Id);
            Assert.True((bool)header["IsDeleted"]);
            Assert.Equal("Wrong location", header["DisapproveComment"]);
            Assert.Equal(2L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM PayerAssessDetails WHERE AssReposID = @id AND IsDeleted = 1", ("@id", assessment.Id))));
        }

        [Fact]
        public void OneOffFeesRaisedThroughTheProgramAreApprovedOnTheNonAnnualPage()
        {
            // Kiosk is a one-off fee (frequency 1) and Stall an annual one (frequency 2).
            var (revenue, rates) = _state.NewRates((1, "Kiosk"), (2, "Stall"));
            // Three assessments are raised. One is from Kiosk's RevdespID and one from the Kiosk
            // sub-category, so both have only a one-off line. The third mixes Kiosk with the
            // annual Stall.
            var fromSetup = _state.Raise(revenue, false, rates[0]);
            var typed = _state.Raise(revenue, true, "Kiosk");
            var withAnnualLine = _state.Raise(revenue, true, "Kiosk", "Stall");
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                // Any annual line puts an assessment on the annual page and keeps it off the
                // non-annual one. Only one-off lines do the reverse.
                var annualPage = site.Get("AssessPayerApp").Html;
                Assert.DoesNotContain(fromSetup.RefNo, annualPage);
                Assert.Contains(withAnnualLine.RefNo, annualPage);
                var page = site.Get("ApprovalNonAnnualPayerAsst");
                Assert.DoesNotContain(withAnnualLine.RefNo, page.Html);
                Assert.Equal("Please make a valid selection.", site.Post(page, "Btnapprd").Text("LblMsg"));
                var done = site.Post(page, "Btnapprd", new Dictionary<string, string>
                {
                    [AssessmentState.Row(page, fromSetup.Id) + "cbSelect"] = "on",
                    [AssessmentState.Row(page, typed.Id) + "cbSelect"] = "on"
                });
                Assert.Equal("Assessment approved successfully", done.Text("LblMsg"));
            }

            // Approval on the non-annual page types the two one-off assessments NonAsst and debits
            // their single 1,000 line. The mixed one, left unapproved, is typed AnnualAsst.
            foreach (var assessment in new[] { fromSetup, typed })
            {
                Assert.True((bool)AssessmentState.Header(assessment.Id)["IsApproved"]);
                Assert.Equal("NonAsst", AssessmentState.Header(assessment.Id)["AssessmentType"]);
                Assert.Equal(1000m, TestDb.Scalar("SELECT SUM(Debit) FROM PayaPaymentLedger WHERE AgentUTIN = @u", ("@u", assessment.Utin)));
            }
            Assert.Equal("AnnualAsst", AssessmentState.Header(withAnnualLine.Id)["AssessmentType"]);
        }

        [Fact]
        public void ResetGoesBackToPayerApproval()
        {
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                // The reset button redirects, so the final URL is the payer approval page.
                Assert.EndsWith("/PayerApp", site.Post(site.Get("AssessPayerApp"), "Btnreset").Url.AbsolutePath);
            }
        }

        [Fact]
        public void UnapprovedListShowsTheAgencysAssessmentsWithTheirLinesAndOutstandingTotal()
        {
            // Only unapproved assessments are listed, so the approved one must not appear.
            var assessment = _state.Assess(_state.AgencyMinId, 2025);
            var approved = _state.Assess(_state.AgencyMinId, 2025, approved: true);
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var page = site.Get("UnAppPayerAsst");
                Assert.Contains(assessment.RefNo + "/1", page.Html);
                // Checks that the /2 line's cell is followed by the outstanding total span showing
                // 3,500.00, the sum of 1,500 and 2,000.
                Assert.Matches(Regex.Escape(assessment.RefNo) + "/2[^<]*</div>\\s*<span id=\"[^\"]*lblunpaid[^\"]*\">3,500.00</span>", page.Html);
                Assert.DoesNotContain(approved.RefNo, page.Html);
            }
        }

        [Fact]
        public void DisapprovedAssessmentsComeFromTheSitesAssessmentApi()
        {
            var assessment = _state.Assess(_state.AgencyMinId, 2025);
            // Disapproves through the service directly, so that the list is read back from the API
            // and not through the page's own form.
            new ApprovalDetailService().AssessPayerDisApprovalDetails(new ApprovalDetail
            {
                MinId = (int)_state.AgencyMinId, ApprovalBy = "tester", DisapproveComment = "Duplicate"
            }, (int)assessment.Id, new AssessRepository());
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var page = site.Get("DisapprovedAssessment");
                // The page's script fetches from the base URL held in the lblCmbsServiceUrl label
                // plus a path. The path is captured here and expected to hold the agency's MinID
                // and the institution code.
                var url = page.Match("fetch\\(document.getElementById\\('lblCmbsServiceUrl'\\).innerText \\+ '([^']*)'");
                Assert.Equal("/GetDisapprovedAssessments/" + _state.AgencyMinId + "?institutionCode=" + _state.InstitutionCode, url);
                // Joins the label's base URL, less its leading slash, with the captured path. The
                // JSON it returns must carry the ref number and the reason.
                var list = site.Get(page.Text("lblCmbsServiceUrl").TrimStart('/') + url);
                Assert.Contains("\"AssReposRefNo\":\"" + assessment.RefNo + "\"", list.Html);
                Assert.Contains("\"DisapproveComment\":\"Duplicate\"", list.Html);
            }
        }

        [Fact]
        public void PendingStatusLeadsThroughThePayersAgenciesToItsAssessmentLines()
        {
            var assessment = _state.Assess(_state.AgencyMinId, 2025, approved: true);
            // Maps the payer to both the agency and the board. Only the agency has an assessment,
            // so the two ministries get different statuses.
            TestDb.Execute("INSERT INTO MappedPayer (AgentID, AgentUTIN, MinID, InstitutionCode) VALUES (@a, @u, @m, @i), (@a, @u, @b, @i)",
                ("@a", assessment.AgentId), ("@u", assessment.Utin), ("@m", _state.AgencyMinId), ("@b", _state.BoardMinId), ("@i", _state.InstitutionCode));
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var status = site.Get("PendingAsstStatus");
                Assert.Contains("api/GetTaxAgentsHarmApprovedOrNot/" + _state.InstitutionCode + "/", status.Html);
                // The selected payer is posted as a quoted UTIN string in the hidden field, along
                // with the year.
                var agencies = site.Post(status, "BtnViewDetails", new Dictionary<string, string>
                {
                    ["Ddltaxyear"] = "2025",
                    ["hfSelectedPayerToView"] = "\"" + assessment.Utin + "\""
                });
                Assert.EndsWith("/MinistryClearance", agencies.Url.AbsolutePath);
                Assert.Equal("Payer " + assessment.Utin, agencies.Text("Lbldbagentname"));
                // The agency has assessed the payer, the board not yet.
                Assert.Matches("Agency " + _state.InstitutionCode + "\\s*<span[^>]*lblGudStatus", agencies.Html);
                Assert.Matches("Board " + _state.InstitutionCode + "\\s*<span[^>]*lblFailStatus", agencies.Html);

                // Fires the postback of the first row's (ctl01) details link, that is, the
                // agency's row holding the assessment.
                var details = site.Post(agencies, null, eventTarget: "VwExpectedMinsAsst$ctl01$LnkViewDetails");
                Assert.EndsWith("/PendingAsstDetails", details.Url.AbsolutePath);
                Assert.Contains(assessment.RefNo + "/1", details.Html);
                Assert.Contains(assessment.RefNo + "/2", details.Html);
                Assert.Equal("1 Test Road", details.Text("LblAgentAddress"));
            }
        }

        [Fact]
        public void RollingBackADuplicateLineCreditsTheLedgerAndReworksTheTotal()
        {
            var assessment = _state.Assess(_state.AgencyMinId, 2025, approved: true);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                // Posts the selection from the status page first, so the details page that follows
                // shows this payer's lines.
                site.Post(site.Get("PendingAsstStatus"), "BtnViewDetails", new Dictionary<string, string>
                {
                    ["Ddltaxyear"] = "2025",
                    ["hfSelectedPayerToView"] = "\"" + assessment.Utin + "\""
                });
                var details = site.Get("PendingAsstDetails");
                // Posts the approve button with no line ticked, then finds line /2's row prefix
                // through its hidden RevenueRefNo field and ticks it.
                Assert.Equal("Please make a valid selection.", site.Post(details, "Btnapprd").Text("LblMsg"));
                var row = Regex.Match(details.Html, "name=\"([^\"]+\\$)HfRevenueRefNo\"[^>]*value=\"" + Regex.Escape(assessment.RefNo) + "/2\"").Groups[1].Value;
                var done = site.Post(details, "Btnapprd", new Dictionary<string, string> { [row + "cbSelect"] = "on" });
                Assert.Equal("Assessment line " + assessment.RefNo + "/2 rolled back", done.Text("LblMsg"));
            }

            // Rolling back line /2 takes its 2,000 off the header, leaving 3,500 − 2,000 = 1,500.
            // It also posts a 2,000 credit to the payer's ledger.
            Assert.Equal(1500m, AssessmentState.Header(assessment.Id)["Total"]);
            Assert.Equal(2000m, TestDb.Scalar("SELECT Credit FROM PayaPaymentLedger WHERE AgentUTIN = @u", ("@u", assessment.Utin)));
        }

        [Fact]
        public void AnAgencyUserCannotRollBackLines()
        {
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                Assert.DoesNotContain("name=\"Btnapprd\"", site.Get("PendingAsstDetails").Html);
            }
        }

        [Fact]
        public void ApprovalTakesTheInstitutionsApprovalCountAndOneApprovalPerUser()
        {
            // Adding 100000 gives an institution code above any this state's counter yields. That
            // code has its own approval count of 2 for ASSESSMENT, and the assessment is filed
            // under it.
            var institution = _state.InstitutionCode + 100000;
            TestDb.Execute("INSERT INTO MaxApprovalCount (InstitutionCode, AppApprovalCode, AppApprovalCount) VALUES (@i, 'ASSESSMENT', 2)", ("@i", institution));
            var assessment = _state.Assess(_state.AgencyMinId, 2025, institutionCode: institution);
            // Each call approves the same assessment as a different user id, with a new service
            // and an empty repository header.
            ApprovalDetail Approve(int userId) => new ApprovalDetailService().AssessPayerApprovalDetails(new ApprovalDetail
            {
                AssReposRefNo = assessment.RefNo, TaxYearID = 2, AssessmentYear = 2025, ApprovalBy = "user" + userId, ItemStatus = true,
                UserLevelID = 5, ApprovalId = userId, MinId = (int)_state.AgencyMinId, CreatedById = 1
            }, assessment.Id, new AssessRepository());

            // The first approval is recorded but leaves the header unapproved, with the result
            // marked Pending.
            var first = Approve(7001);
            Assert.True(first.Status);
            Assert.Equal("Approval 1 of 2 recorded; the assessment awaits the next approval", first.ErrMsg);
            Assert.Equal("Pending", first.ValueColumnName);
            Assert.False((bool)AssessmentState.Header(assessment.Id)["IsApproved"]);

            // The same user is refused a second approval, so it does not count toward the two.
            var again = Approve(7001);
            Assert.False(again.Status);
            Assert.Equal("You have already approved this assessment", again.ErrMsg);

            // A second user makes the count, and the header becomes approved. Any approval after
            // that is answered with "already approved".
            Assert.Equal("Assessment approved successfully", Approve(7002).ErrMsg);
            Assert.True((bool)AssessmentState.Header(assessment.Id)["IsApproved"]);
            Assert.Equal("Assessment already approved", Approve(7003).ErrMsg);
        }

        [Fact]
        public void RenamingACategorySetsItsApprovedLinesToBePushedAgain()
        {
            // Both lines of an approved assessment are marked as already pushed before the
            // procedure runs.
            var assessment = _state.Assess(_state.AgencyMinId, 2025, approved: true);
            TestDb.Execute("UPDATE PayerAssessDetails SET IsPushedOnline = 1 WHERE AssReposID = @id", ("@id", assessment.Id));

            // Calls the stored procedure directly over Constants.Conn, reading its error id and
            // message from output parameters. ErrID 1 is the success the test expects.
            using (var con = new SqlConnection(Constants.Conn))
            using (var cmd = new SqlCommand("ResetApprdPayerAsstForPush", con) { CommandType = CommandType.StoredProcedure })
            {
                cmd.Parameters.AddWithValue("@InstitutionCode", _state.InstitutionCode);
                // Category 21 is the Signage line /1 that Assess raises.
                cmd.Parameters.AddWithValue("@CategoryID", 21);
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 500).Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.Int).Direction = ParameterDirection.Output;
                con.Open();
                cmd.ExecuteNonQuery();
                Assert.Equal(1, (int)cmd.Parameters["@ErrID"].Value);
            }

            // Only the line of that category is sent again.
            var lines = TestDb.Select("SELECT CategoryID, IsPushedOnline FROM PayerAssessDetails WHERE AssReposID = @id ORDER BY CategoryID", ("@id", assessment.Id));
            // Ordered by CategoryID, row 0 is category 21, reset for another push, and row 1 is
            // category 22, left pushed.
            Assert.False((bool)lines.Rows[0]["IsPushedOnline"]);
            Assert.True((bool)lines.Rows[1]["IsPushedOnline"]);
        }
    }
}
