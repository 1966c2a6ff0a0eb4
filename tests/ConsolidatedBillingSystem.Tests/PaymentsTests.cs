/*
 * Tests the payment normalization, ledger, payer payment, defaulter, clearance and tax clearance
 * certificate pages against a state built fresh for each test. PaymentState writes an institution,
 * its board and agency ministries and a user of each into the database. It feeds the online and
 * collection services over HTTP with assessments, demand notices, payments and certificates, and
 * writes ledger lines through stored procedures. Each test creates its payers through
 * PaymentState, signs in through it and posts the pages' drop-downs and buttons. It then checks
 * the totals shown and which reference each payment ended up applied to, with Row and Link finding
 * control prefixes and postback targets in a page's table rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// A state of its own for the payment pages' tests: a board (named as the harmonized board, HarmonizedName) and an
    /// agency with numeric ministry codes, a user of each, and payers whose approved items and demand notices are in the
    /// online service's stand-in (POST api/Assessment, api/Harmonized) as the app puts them there, and whose payments are
    /// in the collection stand-in (POST collection/api/collection/payment/Add).
    /// </summary>
    internal sealed class PaymentState
    {
        /// <summary>
        /// Base address of the services, taken from the CBS_SERVICES_URL variable when it is set.
        /// </summary>
        public static readonly Uri Services = new Uri(Environment.GetEnvironmentVariable("CBS_SERVICES_URL") ?? "http://127.0.0.1:5080/");
        /// <summary>
        /// Fixed when the type is first used, so a run that crosses New Year keeps one year
        /// throughout.
        /// </summary>
        public static readonly int Year = DateTime.Today.Year;
        /// <summary>
        /// One HttpClient serves every post, with relative paths resolved against Services.
        /// </summary>
        private static readonly HttpClient Http = new HttpClient { BaseAddress = Services };
        /// <summary>
        /// Starts at a random value from 1000000 to 1999999, so separate runs are unlikely to reuse
        /// each other's institution codes.
        /// </summary>
        private static int _lastCode = new Random().Next(1000000, 2000000);

        /// <summary>
        /// Interlocked.Increment gives each instance its own code even when tests run in parallel.
        /// </summary>
        public readonly int InstitutionCode = Interlocked.Increment(ref _lastCode);
        public readonly string StateId, BoardCode, AgencyCode, BoardUser, AgencyUser;
        public readonly long BoardMinId, AgencyMinId;

        public PaymentState()
        {
            // StateId is the institution code prefixed with "P", and Pay uses it as the payments'
            // merchant code.
            StateId = "P" + InstitutionCode;
            TestDb.Execute("INSERT INTO Institution (InstitutionCode, StateName, StateID) VALUES (@i, @n, @s)",
                ("@i", InstitutionCode), ("@n", "Payment State " + InstitutionCode), ("@s", StateId));
            // Ministry codes are the institution code times ten plus 1 for the board and plus 2
            // for the agency: 1234567 gives 12345671 and 12345672, so each state has codes of its
            // own.
            BoardCode = (InstitutionCode * 10L + 1).ToString();
            AgencyCode = (InstitutionCode * 10L + 2).ToString();
            BoardMinId = TestDb.AddMinistry(InstitutionCode, "Board of Internal Revenue", BoardCode, true);
            AgencyMinId = TestDb.AddMinistry(InstitutionCode, "Agency " + InstitutionCode, AgencyCode, false);
            BoardUser = TestDb.AddStateUser(InstitutionCode, "Payment State", BoardMinId, 2);
            AgencyUser = TestDb.AddStateUser(InstitutionCode, "Payment State", AgencyMinId, 3);
        }

        public SiteClient SignIn(string user = null)
        {
            var site = new SiteClient();
            // The state's institution code is passed along with the user name and password.
            site.SignIn(user ?? BoardUser, "Admin@123", InstitutionCode.ToString());
            return site;
        }

        public static string Unique(string prefix)
        {
            // Unlike PayerData.Unique, no space is added: the prefix is followed directly by ten
            // upper-case hex digits.
            return prefix + Guid.NewGuid().ToString("N").Substring(0, 10).ToUpperInvariant();
        }

        /// <summary>An approved assessment of the payer by the agency (board or agency) for the year, one item per amount; returns the items' references.</summary>
        public string[] Assess(string utin, bool board, int year, params decimal[] amounts)
        {
            // Items are numbered under one repository reference as reference/1, reference/2 and so
            // on, and each is posted on its own.
            var refNo = Unique("PA");
            var items = new string[amounts.Length];
            for (var i = 0; i < amounts.Length; i++)
            {
                items[i] = refNo + "/" + (i + 1);
                // MerchantCode is the institution code and MinCode the board's or the agency's
                // code; amounts use the invariant culture, so the JSON gets a decimal point
                // whatever the machine's culture.
                Post("api/Assessment", $"{{\"ItemRefNo\":\"{items[i]}\",\"AssReposRefNo\":\"{refNo}\",\"MerchantCode\":\"{InstitutionCode}\"," +
                    $"\"TaxYear\":\"{year}\",\"AgentUtin\":\"{utin}\",\"AgentName\":\"Payer {utin}\"," +
                    $"\"MinCode\":\"{(board ? BoardCode : AgencyCode)}\",\"MinName\":\"{(board ? "Board" : "Agency")} {InstitutionCode}\"," +
                    $"\"RevenueName\":\"Revenue {i + 1}\",\"AssessAmount\":{amounts[i].ToString(CultureInfo.InvariantCulture)}}}");
            }
            return items;
        }

        /// <summary>Puts the payer's items of the year into a demand notice (POST api/Harmonized); returns its reference.</summary>
        public string Notice(string utin, int year)
        {
            // The notice's reference is read back from the service database as the largest
            // HAssRefNo for the payer and year.
            Post("api/Harmonized", $"{{\"TaxYear\":\"{year}\",\"AgentUtin\":\"{utin}\",\"MerchantCode\":\"{InstitutionCode}\",\"Createdby\":\"test\"}}");
            return (string)TestDb.Scalar("SELECT MAX(HAssRefNo) FROM CMBS_Service.dbo.HarmonizedNotice WHERE AgentUtin = @u AND TaxYear = @y",
                ("@u", utin), ("@y", year.ToString()));
        }

        /// <summary>A payment taken by the collection system, against the reference given or (null) against none yet; returns its reference.</summary>
        public string Pay(decimal amount, string reference = null)
        {
            var payment = Unique("PAY-");
            // Payments carry the state id as merchant code and the current year; with no
            // reference, the AsstReferenceNumber property is left out entirely.
            Post("collection/api/collection/payment/Add", $"{{\"PaymentRefNumber\":\"{payment}\",\"MerchantCode\":\"{StateId}\",\"TaxYear\":\"{Year}\"," +
                (reference == null ? "" : $"\"AsstReferenceNumber\":\"{reference}\",") + $"\"Amount\":{amount.ToString(CultureInfo.InvariantCulture)}}}");
            return payment;
        }

        public static object AppliedTo(string payment)
        {
            // The reference the payment is applied to, which normalization or the payment job
            // sets.
            return TestDb.Scalar("SELECT AsstReferenceNumber FROM CMBS_Service.dbo.Payment WHERE PaymentRefNumber = @p", ("@p", payment));
        }

        /// <summary>A tax clearance certificate put into the TaxSmart stand-in; returns its number.</summary>
        public static string Certificate(bool withPayments = true)
        {
            var tccNo = Unique("TCC-");
            // The figures give totals of 150,000.25 + 180,000.25 = 330,000.50 tax paid, 900,000 +
            // 1,000,000.40 = 1,900,000.40 net profit, and 150,000 + 175,000.50 = 325,000.50 paid;
            // without payments the payment list is empty.
            Post("taxsmart/api/tcc/clearance/Add", $"{{\"TccNo\":\"{tccNo}\"," +
                "\"PushChildIncomeInfoDl\":[{\"TaxYear\":2024,\"TaxPaid\":150000.25},{\"TaxYear\":2025,\"TaxPaid\":180000.25}]," +
                "\"PushChildBusinessIncomeInfo\":[{\"AssessmentYear\":2024,\"NetProfit\":900000},{\"AssessmentYear\":2025,\"NetProfit\":1000000.40}]," +
                "\"PushChildPaymentInfoDl\":" + (withPayments ? "[{\"AmountPaid\":150000},{\"AmountPaid\":175000.50}]" : "[]") + "}");
            return tccNo;
        }

        /// <summary>A payer registered here with an approved assessment by the agency, as the ledger pages list them.</summary>
        public string LocalPayer()
        {
            var utin = Unique("PL");
            // The assessment takes the new payer's key from LAST_INSERT_ID(), so the Payer insert
            // must come first in the same batch. Its amounts are 3000 plus 500 unpaid, 3500 in
            // all. If TaxYear has no row for the year, the SELECT inserts no assessment.
            TestDb.Execute(
                @"INSERT INTO Payer (AgentUTIN, AgentName, InstitutionCode, MerchantCode) VALUES (@u, @n, @i, @i);
                  INSERT INTO AssessRepository (AssReposRefNo, TaxYearID, TaxYear, AgentID, AgentUTIN, AgentName, MinID, InstitutionCode, MerchantCode,
                      TotalAmount, UnpaidLiabilities, Total, IsApproved, Createdby, CreatedByID)
                  SELECT @r, t.TaxYearID, t.Year, LAST_INSERT_ID(), @u, @n, @m, @i, @i, 3000, 500, 3500, 1, 'admin', 1 FROM TaxYear t WHERE t.Year = @y",
                ("@u", utin), ("@n", "Payer " + utin), ("@i", InstitutionCode), ("@r", Unique("ASS/")), ("@m", AgencyMinId), ("@y", Year));
            return utin;
        }

        /// <summary>
        /// An approved assessment of the payer (LocalPayer) by the agency (board or agency) with one item, here and online under
        /// the same reference (as the app pushes it), and its debit in the ledger; returns the item's reference.
        /// </summary>
        public string LocalAssessment(string utin, bool board, decimal amount)
        {
            // The online item is posted first. The part of its reference before the slash names
            // the local repository, and the full reference names the local line, so both sides
            // share it.
            var item = Assess(utin, board, Year, amount)[0];
            var minId = board ? BoardMinId : AgencyMinId;
            // The repository is built from the payer's row and the year's TaxYear row, and the
            // line from that repository, found again by its reference.
            TestDb.Execute(
                @"INSERT INTO AssessRepository (AssReposRefNo, TaxYearID, TaxYear, AgentID, AgentUTIN, AgentName, MinID, InstitutionCode, MerchantCode,
                      TotalAmount, Total, IsApproved, Createdby)
                  SELECT @r, t.TaxYearID, t.Year, p.AgentID, p.AgentUTIN, p.AgentName, @m, @i, @i, @a, @a, 1, 'admin'
                  FROM Payer p JOIN TaxYear t ON t.Year = @y WHERE p.AgentUTIN = @u;
                  INSERT INTO PayerAssessDetails (AssReposID, AssReposRefNo, AgentID, AgentUTIN, RevenueRefNo, Amount, Total_Liabilities, TaxYear,
                      MinID, InstitutionCode, IsApproved, Createdby)
                  SELECT AssReposID, AssReposRefNo, AgentID, AgentUTIN, @item, @a, @a, TaxYear, MinID, InstitutionCode, 1, 'admin'
                  FROM AssessRepository WHERE AssReposRefNo = @r",
                ("@r", item.Split('/')[0]), ("@m", minId), ("@i", InstitutionCode), ("@a", amount), ("@y", Year), ("@u", utin), ("@item", item));
            // The debit's narration, "Level1 of Revenue 1", follows the revenue name Assess gives
            // the first item.
            Ledger(utin, item, "Level1 of Revenue 1", amount, 0, minId);
            return item;
        }

        /// <summary>Posts a ledger line with the procedures the app posts them with: a debit (approval) or a credit (reversal, payment).</summary>
        public void Ledger(string utin, string reference, string narration, decimal debit, decimal credit, long? minId = null)
        {
            // A positive debit goes to the debit procedure as @Debit. Every other call, zero debit
            // with zero credit included, goes to the reversal procedure as @Credit.
            using (var con = new SqlConnection(Constants.Conn))
            using (var cmd = new SqlCommand(debit > 0 ? "InsertPayaPaymentLedger" : "usp_InsertPayaPaymentLedgerReversal", con) { CommandType = CommandType.StoredProcedure })
            {
                cmd.Parameters.AddWithValue("@MerchantCode", InstitutionCode);
                cmd.Parameters.AddWithValue("@AgentUTIN", utin);
                // Without a ministry, the line is booked with the agency.
                cmd.Parameters.AddWithValue("@MinID", minId ?? AgencyMinId);
                cmd.Parameters.AddWithValue("@AssessmentRefNo", reference);
                cmd.Parameters.AddWithValue("@Narration", narration);
                cmd.Parameters.AddWithValue(debit > 0 ? "@Debit" : "@Credit", debit > 0 ? debit : credit);
                cmd.Parameters.AddWithValue("@CreatedBy", "test");
                // Each ledger line opens its own connection, which the using blocks close.
                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        private static void Post(string path, string json)
        {
            // Blocks on the async calls; a failing status fails the test with the path and the
            // service's reply.
            var response = Http.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            Assert.True(response.IsSuccessStatusCode, path + ": " + response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>The name prefix of the repeater row whose text holds the value.</summary>
        public static string Row(SitePage page, string control, string value)
        {
            // Rows are scanned in order, and the first that holds both the value and a control of
            // that name wins; the returned prefix ends with the dollar sign before the control's
            // id.
            foreach (Match row in Regex.Matches(page.Html, "<tr>.*?</tr>", RegexOptions.Singleline))
            {
                var name = Regex.Match(row.Value, "name=\"([^\"]+\\$)" + control + "\"");
                if (row.Value.Contains(value) && name.Success) return name.Groups[1].Value;
            }
            // A row that is not found fails the test, naming the value, instead of returning null.
            throw new Xunit.Sdk.XunitException(value + " is not listed");
        }

        /// <summary>The postback target of the row's link (its LinkButton) in the row that holds the value.</summary>
        public static string Link(SitePage page, string value)
        {
            foreach (Match row in Regex.Matches(page.Html, "<tr>.*?</tr>", RegexOptions.Singleline))
            {
                // Only HTML-encoded postback calls are matched, and the first one in a row that
                // holds the value is taken.
                var target = Regex.Match(row.Value, "__doPostBack\\(&#39;([^&]+)&#39;");
                if (row.Value.Contains(value) && target.Success) return target.Groups[1].Value;
            }
            throw new Xunit.Sdk.XunitException(value + " is not listed");
        }
    }

    /// <summary>Module: payments, ledger and clearance (~/PaymentNormalization, ~/PaymentLedger, ~/PayerPayments,
    /// ~/PayerPaymentsDetails, ~/DefaultersPayer, ~/PayerClearance, ~/ClearanceDetails, TccDetails, ~/PrintTccDetails).</summary>
    public class PaymentsTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so every test gets its own institution,
        /// ministries and users.
        /// </summary>
        private readonly PaymentState _state = new PaymentState();

        private static SitePage NormalizationYear(SiteClient site)
        {
            // The current year's TaxYearID is chosen in DdlTaxYear through a postback.
            var yearId = Convert.ToString(TestDb.Scalar("SELECT TaxYearID FROM TaxYear WHERE Year = @y", ("@y", PaymentState.Year)));
            return site.Post(site.Get("PaymentNormalization"), null, new Dictionary<string, string> { ["DdlTaxYear"] = yearId }, "DdlTaxYear");
        }

        private static SitePage Normalization(SiteClient site, string utin, string type)
        {
            // The payer, then the transaction type, are each chosen by a postback on the page the
            // previous one returned; the tests post "1" with per-item rows and "2" with the bulk
            // field.
            var page = site.Post(NormalizationYear(site), null, new Dictionary<string, string> { ["DdlTaxAgent"] = utin }, "DdlTaxAgent");
            return site.Post(page, null, new Dictionary<string, string> { ["ddlTransType"] = type }, "ddlTransType");
        }

        [Fact]
        public void NormalizationConfirmsCollectedPaymentsAgainstThePayersItems()
        {
            var utin = PaymentState.Unique("PT");
            // Two board items of 1,500 and 2,000 give the 3,500.00 balance below; both payments
            // are taken without a reference.
            var items = _state.Assess(utin, true, PaymentState.Year, 1500m, 2000m);
            _state.Notice(utin, PaymentState.Year);
            var first = _state.Pay(1500m);
            var second = _state.Pay(2000m);
            using (var site = _state.SignIn())
            {
                var page = Normalization(site, utin, "1");
                Assert.Equal("3,500.00", page.Text("LblTotalBalances"));
                // Each item's row, found by the item reference, gets its own payment reference and
                // amount.
                var done = site.Post(page, "BtnSingleSave", new Dictionary<string, string>
                {
                    [PaymentState.Row(page, "TxtPayRefNo", items[0]) + "TxtPayRefNo"] = first,
                    [PaymentState.Row(page, "TxtPayRefNo", items[0]) + "TxtAmtPaid"] = "1500",
                    [PaymentState.Row(page, "TxtPayRefNo", items[1]) + "TxtPayRefNo"] = second,
                    [PaymentState.Row(page, "TxtPayRefNo", items[1]) + "TxtAmtPaid"] = "2000"
                });
                // After a good save the page offers BtnNorm and shows no message.
                Assert.Contains("name=\"BtnNorm\"", done.Html);
                Assert.Null(done.Text("LblMsg"));
            }

            // Each payment is now applied to the item it was entered against.
            Assert.Equal(items[0], PaymentState.AppliedTo(first));
            Assert.Equal(items[1], PaymentState.AppliedTo(second));
        }

        [Fact]
        public void BulkNormalizationNeedsAPaymentReferenceAndConfirmsItAgainstTheDemandNotice()
        {
            var utin = PaymentState.Unique("PT");
            _state.Assess(utin, true, PaymentState.Year, 1500m);
            _state.Assess(utin, false, PaymentState.Year, 500m);
            var notice = _state.Notice(utin, PaymentState.Year);
            // A board item of 1,500 and an agency item of 500 make a 2,000 notice, which the 2,000
            // payment covers.
            var payment = _state.Pay(2000m);
            using (var site = _state.SignIn())
            {
                var page = Normalization(site, utin, "2");
                // The bulk view shows the notice made above.
                Assert.Equal(notice, page.Text("lblHarmRefNo"));
                // Saving without a payment reference is refused.
                Assert.Equal("Please enter payment ref. no", site.Post(page, "BtnSave").Text("LblMsg"));
                var done = site.Post(page, "BtnSave", new Dictionary<string, string> { ["BulkTxtPayRefNo"] = payment });
                Assert.Contains("name=\"BtnNorm\"", done.Html);
                // Paid in full, the payer is no longer offered for normalization.
                Assert.DoesNotContain("value=\"" + utin + "\"", NormalizationYear(site).Html);
            }

            // The bulk payment is applied to the notice, not to the items.
            Assert.Equal(notice, PaymentState.AppliedTo(payment));
        }

        [Fact]
        public void ARefusedConfirmationShowsTheCollectionSystemsReason()
        {
            var utin = PaymentState.Unique("PT");
            var items = _state.Assess(utin, true, PaymentState.Year, 1500m);
            _state.Notice(utin, PaymentState.Year);
            // This payment is already applied to another reference when it is taken.
            var elsewhere = _state.Pay(1500m, "SOMEWHERE-ELSE");
            using (var site = _state.SignIn())
            {
                var page = Normalization(site, utin, "1");
                var row = PaymentState.Row(page, "TxtPayRefNo", items[0]);
                var refused = site.Post(page, "BtnSingleSave", new Dictionary<string, string> { [row + "TxtPayRefNo"] = elsewhere, [row + "TxtAmtPaid"] = "1500" });
                // The page shows the collection system's reason, and no BtnNorm is offered.
                Assert.Equal("Payment " + elsewhere + " is already applied to SOMEWHERE-ELSE", refused.Text("LblMsg"));
                Assert.DoesNotContain("name=\"BtnNorm\"", refused.Html);
            }

            // The payment stays applied where it was.
            Assert.Equal("SOMEWHERE-ELSE", PaymentState.AppliedTo(elsewhere));
        }

        [Fact]
        public void TheLedgerShowsThePayersDebitsCreditsAndBalanceWithTheAgency()
        {
            var utin = _state.LocalPayer();
            // A second payer with no ledger lines.
            var quiet = _state.LocalPayer();
            // Debits of 1,500 and 2,000 and then a credit of 1,500 give running balances of 1,500,
            // 3,500 and 2,000, as the three rows below check.
            _state.Ledger(utin, "ASS/1", "Level1 of Signage", 1500m, 0);
            _state.Ledger(utin, "ASS/2", "Level2 of Hawking", 2000m, 0);
            _state.Ledger(utin, "ASS/1", "Payment of Signage", 0, 1500m);
            using (var board = _state.SignIn())
            using (var agency = _state.SignIn(_state.AgencyUser))
            {
                var ledger = LedgerPage(board, _state.AgencyMinId, utin);
                Assert.Matches("Level1 of Signage</td>\\s*<td>1,500.00</td><td>0.00</td><td>1,500.00<", ledger.Html);
                Assert.Matches("Level2 of Hawking</td>\\s*<td>2,000.00</td><td>0.00</td><td>3,500.00<", ledger.Html);
                Assert.Matches("Payment of Signage</td>\\s*<td>0.00</td><td>1,500.00</td><td>2,000.00<", ledger.Html);

                // The agency's own user sees its ledger without choosing the agency; a payer with no entries shows none.
                var page = agency.Get("PaymentLedger");
                Assert.DoesNotContain("DdlHarministry", page.Html);
                Assert.Contains("Payment of Signage", agency.Post(page, null, new Dictionary<string, string> { ["DdlTaxPayer"] = utin }, "DdlTaxPayer").Html);
                Assert.Contains("No record found.", agency.Post(page, null, new Dictionary<string, string> { ["DdlTaxPayer"] = quiet }, "DdlTaxPayer").Html);
            }
        }

        /// <summary>The payer's ledger with the agency on ~/PaymentLedger, as the board's user chooses them.</summary>
        private static SitePage LedgerPage(SiteClient board, long minId, string utin)
        {
            // Choosing the ministry reloads the payer list, so the payer is chosen in a second
            // postback that sends the ministry again.
            var page = board.Post(board.Get("PaymentLedger"), null, new Dictionary<string, string> { ["DdlHarministry"] = minId.ToString() }, "DdlHarministry");
            return board.Post(page, null, new Dictionary<string, string> { ["DdlHarministry"] = minId.ToString(), ["DdlTaxPayer"] = utin }, "DdlTaxPayer");
        }

        [Fact]
        public void ANoticePaymentFromTheCollectionJobIsCreditedToThePayerWithEachAgencyOfTheNotice()
        {
            var utin = _state.LocalPayer();
            _state.LocalAssessment(utin, true, 2000m);
            _state.LocalAssessment(utin, false, 1000m);
            var notice = _state.Notice(utin, PaymentState.Year);
            // A board item of 2,000 and an agency item of 1,000 make a 3,000 notice, and a payment
            // of 1,000 is taken against it.
            var payment = _state.Pay(1000m, notice);

            // The payment job is run, and the test waits until the service marks the payment
            // acknowledged; true.Equals counts a null or missing value as not yet.
            BackgroundJobsTests.Trigger(BackgroundJobsTests.TakePayments);
            BackgroundJobsTests.WaitUntil(() => true.Equals(TestDb.Scalar("SELECT Acknowledged FROM CMBS_Service.dbo.Payment WHERE PaymentRefNumber = @p", ("@p", payment))));
            using (var board = _state.SignIn())
            {
                // Each agency its share by the items' liabilities (2,000 and 1,000), the shares adding up to the payment.
                Assert.Matches(notice + "</td><td>Payment of </td>\\s*<td>0.00</td><td>666.67</td><td>1,333.33<", LedgerPage(board, _state.BoardMinId, utin).Html);
                Assert.Matches(notice + "</td><td>Payment of </td>\\s*<td>0.00</td><td>333.33</td><td>666.67<", LedgerPage(board, _state.AgencyMinId, utin).Html);
            }
        }

        [Fact]
        public void PayersPaymentsListTheirNoticesWithWhatIsPaidAndTheirItems()
        {
            var paid = PaymentState.Unique("PT");
            var owing = PaymentState.Unique("PT");
            _state.Assess(paid, true, PaymentState.Year, 1000m);
            _state.Pay(1000m, _state.Notice(paid, PaymentState.Year));
            var items = _state.Assess(owing, true, PaymentState.Year, 1000m, 2000m);
            _state.Notice(owing, PaymentState.Year);
            // One payer's 1,000 notice is paid in full. The other's items of 1,000 and 2,000 get
            // 2,000 paid against the second item, so 4,000 is assessed, 3,000 paid and 1,000
            // unpaid.
            _state.Pay(2000m, items[1]);
            using (var site = _state.SignIn())
            {
                var page = site.Post(site.Get("PayerPayments"), null, new Dictionary<string, string> { ["Ddltaxyear"] = PaymentState.Year.ToString() }, "Ddltaxyear");
                Assert.Equal("4,000.00", page.Text("LblAssAmt"));
                Assert.Equal("3,000.00", page.Text("LblPayAmt"));
                Assert.Equal("1,000.00", page.Text("LblTotalUnpaid"));
                // The 25.00 and 75.00 match each payer's part of the 4,000 assessed, 1,000 and
                // 3,000.
                Assert.Matches("(?s)Payer " + paid + "<.*?25.00<.*?>Paid<", page.Html);
                Assert.Matches("(?s)Payer " + owing + "<.*?75.00<.*?>Owing<", page.Html);

                // The link in the owing payer's row opens the details page.
                var details = site.Post(page, null, null, PaymentState.Link(page, "Payer " + owing));
                Assert.EndsWith("/PayerPaymentsDetails", details.Url.AbsolutePath);
                Assert.Equal("Payer " + owing, details.Text("LblshowAgent"));
                Assert.Equal("1,000.00", details.Text("LblAssAmt"));
                // Two items are assessed and one is paid, for 2,000; items[0], the item not paid
                // against, is listed.
                Assert.Equal("2", details.Text("LblAssItem"));
                Assert.Equal("2,000.00", details.Text("LblPayAmt"));
                Assert.Equal("1", details.Text("LblPayItem"));
                Assert.Contains(items[0], details.Html);
            }
        }

        [Fact]
        public void DefaultersAreThePayersStillOwingOnTheirNotices()
        {
            var paid = PaymentState.Unique("PT");
            var owing = PaymentState.Unique("PT");
            _state.Assess(paid, true, PaymentState.Year, 1000m);
            _state.Pay(1000m, _state.Notice(paid, PaymentState.Year));
            _state.Assess(owing, true, PaymentState.Year, 1000m);
            _state.Assess(owing, false, PaymentState.Year, 500m);
            // The first payer's 1,000 notice is paid in full. The second payer's items of 1,000
            // and 500 form a 1,500 notice with 600 paid, so only the second payer defaults.
            _state.Pay(600m, _state.Notice(owing, PaymentState.Year));
            using (var site = _state.SignIn())
            {
                // The page's first view shows the calendar year, but its list (which the details follow) opens on another.
                var page = ReportsTests.ChooseYear(site, "DefaultersPayer", PaymentState.Year, "Ddltaxyear");
                Assert.Equal("1,500.00", page.Text("LblAssAmt"));
                Assert.Equal("600.00", page.Text("LblPayAmt"));
                Assert.Contains("Payer " + owing, page.Html);
                Assert.DoesNotContain("Payer " + paid, page.Html);

                var details = site.Post(page, null, null, PaymentState.Link(page, "Payer " + owing));
                Assert.EndsWith("/ClearanceDetails", details.Url.AbsolutePath);
                // 900.00 is what is left: 1,500 − 600.
                Assert.Equal("900.00", details.Text("LblAssAmt"));
                Assert.Equal("2", details.Text("LblPayItem"));
            }

            // A fresh state has no payers, so its defaulter list is empty.
            using (var site = new PaymentState().SignIn())
            {
                Assert.Contains("No defaulter found.", site.Get("DefaultersPayer").Html);
            }
        }

        [Fact]
        public void ClearanceListsThePayersWhoHavePaidAndTheAgencySeesItsOwn()
        {
            var paid = PaymentState.Unique("PT");
            var owing = PaymentState.Unique("PT");
            var items = _state.Assess(paid, false, PaymentState.Year, 1000m, 500m);
            _state.Pay(1500m, _state.Notice(paid, PaymentState.Year));
            _state.Assess(owing, false, PaymentState.Year, 800m);
            // The agency assesses both payers: 1,000 and 500 are paid in full on one notice, and
            // the other payer's 800 stays unpaid.
            _state.Notice(owing, PaymentState.Year);
            using (var board = _state.SignIn())
            using (var agency = _state.SignIn(_state.AgencyUser))
            {
                var page = board.Get("PayerClearance");
                Assert.Contains("Payer " + paid, page.Html);
                Assert.DoesNotContain("Payer " + owing, page.Html);
                // The 1,500.00 paid is the cleared payer's.
                Assert.Equal("1,500.00", page.Text("LblPayAmt"));

                var details = board.Post(page, null, null, PaymentState.Link(page, "Payer " + paid));
                Assert.EndsWith("/ClearanceDetails", details.Url.AbsolutePath);
                // No item is left unpaid and both items are paid; the second item's reference is
                // listed.
                Assert.Equal("0", details.Text("LblAssItem"));
                Assert.Equal("2", details.Text("LblPayItem"));
                Assert.Contains(items[1], details.Html);

                // The agency's user sees every payer with a notice of its items, owing or not.
                page = agency.Get("PayerClearance");
                Assert.Matches("(?s)Payer " + owing + "<.*?>Owing<", page.Html);
                Assert.Contains("Payer " + paid, page.Html);
            }
        }

        [Fact]
        public void ClearanceDetailsNeedAPayerChosenFromTheList()
        {
            using (var site = _state.SignIn())
            {
                // Opened directly, without a payer chosen from a list, both details pages send the
                // user to AccessDenied.
                Assert.EndsWith("/AccessDenied", site.Get("ClearanceDetails").Url.AbsolutePath);
                Assert.EndsWith("/AccessDenied", site.Get("PayerPaymentsDetails").Url.AbsolutePath);
            }
        }

        [Fact]
        public void ACertificateIsShownOnTheStatesHostAndAnUnknownNumberIsRefused()
        {
            var tccNo = PaymentState.Certificate();
            // This client uses another host name, on which the certificate page is served.
            using (var site = new SiteClient("cmbs.ng:8080"))
            {
                var page = site.Get("Tiers/TccDetails.aspx?tccNo=" + tccNo);
                // 330,000.50 is the two years' tax paid and 325,000.50 the two payments, as
                // Certificate posts them.
                Assert.Contains("330,000.50", page.Text("RptIncomeInfo_ctl03_lblTotalAssed"));
                Assert.Contains("325,000.50", page.Text("RptPaymentInfo_ctl03_lblunpaid"));
                // A number with an extra prefix and a missing number both give the not-found
                // message.
                Assert.Equal("Invalid Tcc No. Supplied. No Record Found!", site.Get("Tiers/TccDetails.aspx?tccNo=NONE" + tccNo).Text("LblMsg"));
                Assert.Equal("Invalid Tcc No. Supplied. No Record Found!", site.Get("Tiers/TccDetails.aspx").Text("LblMsg"));
            }
        }

        [Fact]
        public void ThePrintableCertificateShowsItsTotalsAndGivesAPdf()
        {
            var tccNo = PaymentState.Certificate();
            using (var site = new SiteClient())
            {
                var page = site.Get("PrintTccDetails?tccNo=" + tccNo);
                // 2025 is the later of the two assessment years.
                Assert.Equal("2025", page.Text("lblAssYear"));
                Assert.Contains("Total Assessed :", page.Html);
                Assert.Contains("=N=330,000.50", page.Html);
                // 1,900,000.40 is the sum of the two net profits.
                Assert.Contains("=N=1,900,000.40", page.Html);
                Assert.Contains("=N=325,000.50", page.Html);

                // BtnPdf answers with a PDF file, recognised by its %PDF header.
                var pdf = site.Post(page, "BtnPdf");
                Assert.StartsWith("%PDF", pdf.Html);
                Assert.Equal("Invalid Tcc No. Supplied. No Record Found!", site.Get("PrintTccDetails").Text("LblMsg"));
            }
        }
    }
}
