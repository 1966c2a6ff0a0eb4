/*
 * Tests the demand notice follow-up pages. xUnit builds a new instance for each test, so each test
 * gets its own NoticeState, and a page's totals count only the payers, assessments, notices and
 * payments that test made. The data goes in through NoticeState's service calls. The test then
 * signs in, loads or posts back a page, and compares label texts, which show amounts with
 * thousands separators and two decimals.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Module: demand notice follow-up and summaries (~/DemandNoticesIssued, ~/DemandNoticeFeedBack, ~/ViewAllHarm,
    /// ~/HarmonizedSummaryByYear, ~/PayaHarmSum, ~/HarmSumDetail, ~/LgaReport), in a state of their own (NoticeState).
    /// </summary>
    public class DemandNoticeFollowUpTests
    {
        /// <summary>
        /// This initializer runs once per test, so each test has its own institution, agencies and
        /// local governments.
        /// </summary>
        private readonly NoticeState _state = new NoticeState();

        [Fact]
        public void DemandNoticesIssuedTotalsTheNoticesOfTheYear()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            var bola = _state.Payer("Bola Ventures", _state.FirstLga);
            // The first payer is assessed 1000 + 500 = 1500 and the second 2500, for 4000 in all.
            // The first payer's notice is printed. The second payer's notice is paid 1000, which
            // leaves a balance of 3000 over the 2 payers and 1 payment.
            _state.Assess(ade, "Ade Stores", true, 1000m, 500m);
            _state.Assess(bola, "Bola Ventures", false, 2500m);
            _state.Print(_state.Notice(ade));
            NoticeState.Pay(NoticeState.Reference(_state.Notice(bola)), 1000m);
            using (var site = _state.SignIn())
            {
                var page = site.Get("DemandNoticesIssued");
                Assert.Equal(NoticeState.Year, page.Fields["Ddltaxyear"]);
                Assert.Equal("2", page.Text("Lblpayercount"));
                Assert.Equal("4,000.00", page.Text("LblAssAmt"));
                Assert.Equal("1,000.00", page.Text("LblPayAmt"));
                Assert.Equal("3,000.00", page.Text("Lblbalances"));
                Assert.Equal("1", page.Text("LblPayItem"));
                // The page hands its script the services address with the institution and the
                // year.
                Assert.Contains(NoticeState.Services + "api/DisplayHarmonizedGeneratedAjax/" + _state.InstitutionCode + "/" + NoticeState.Year + "/", page.Html);
            }
        }

        [Fact]
        public void FeedbackListsTheNoticesAndTotalsThePrintedOnes()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            var bola = _state.Payer("Bola Ventures", _state.FirstLga);
            _state.Assess(ade, "Ade Stores", true, 1000m, 500m);
            _state.Assess(bola, "Bola Ventures", false, 2500m);
            // Only the first payer's notice is printed, so the totals hold 1 payer, 1500 assessed,
            // 300 paid and a balance of 1200.
            var printed = _state.Notice(ade);
            _state.Notice(bola);
            _state.Print(printed);
            NoticeState.Pay(NoticeState.Reference(printed), 300m);
            using (var site = _state.SignIn())
            {
                var page = site.Get("DemandNoticeFeedBack");
                Assert.Equal("1", page.Text("Lblpayercount"));
                Assert.Equal("1,500.00", page.Text("LblAssAmt"));
                Assert.Equal("300.00", page.Text("LblPayAmt"));
                Assert.Equal("1,200.00", page.Text("Lblbalances"));
                // The status labels are read in row order: the printed notice first, then the one
                // not printed.
                Assert.Equal(new[] { "Printed", "Not printed" }, Regex.Matches(page.Html, "_(?:lblGudStatus|lblFailStatus)_\\d\">([^<]*)<").Cast<Match>().Select(m => m.Groups[1].Value));
                Assert.Contains(NoticeState.Services + "api/DisplayHarmonizedGeneratedReprintNoticeAjax/" + _state.InstitutionCode + "/" + NoticeState.Year + "/", page.Html);

                // Posting Save with nothing ticked gives the validation message.
                Assert.Equal("Please make a valid selection.", site.Post(page, "BtnSave").Text("LblMsg"));
            }
        }

        [Fact]
        public void ViewAllHarmGeneratesTheNoticesOfTheTickedPayers()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            var bola = _state.Payer("Bola Ventures", _state.FirstLga);
            // Two payers with three assessments and no notices give the count 2 in the message.
            _state.Assess(ade, "Ade Stores", true, 1000m);
            _state.Assess(ade, "Ade Stores", false, 200m);
            _state.Assess(bola, "Bola Ventures", false, 2500m);
            using (var site = _state.SignIn())
            {
                // Changing the year is posted back as the dropdown's own postback, with Ddltaxyear
                // as the event target.
                var page = site.Post(site.Get("ViewAllHarm"), null, new Dictionary<string, string> { ["Ddltaxyear"] = NoticeState.Year }, "Ddltaxyear");
                Assert.Equal("There are 2 Assessment Record(s) Awaiting Harmonized Generation For " + NoticeState.Year +
                             "; Please generate by clicking the Generate Button.", page.Text("LblMsg"));
                Assert.Equal("Please make a valid selection.", site.Post(page, "lblgenerate").Text("lblBadMessage"));

                // Group 1 is the control name prefix, up to "$", of the chkRow checkbox in the row
                // that shows the first payer's UTIN. The tempered (?!chkRow) keeps the match from
                // running into another row's checkbox.
                var row = Regex.Match(page.Html, "name=\"([^\"]+\\$)chkRow\"(?:(?!chkRow).)*?>" + ade + "<", RegexOptions.Singleline).Groups[1].Value;
                page = site.Post(page, "lblgenerate", new Dictionary<string, string> { [row + "chkRow"] = "on" });
                Assert.Equal("Harmonized Assessment Successfully Generated.", page.Text("LblGudMsg"));
            }

            var notices = _state.Notices();
            Assert.Equal(ade, notices.Rows.Cast<DataRow>().Single()["AgentUtin"]);
            // The first payer's two single-item assessments become the two items linked to the
            // notice by HarmID.
            Assert.Equal(2, System.Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM CMBS_Service.dbo.Assessment_Items WHERE HarmID = @h", ("@h", notices.Rows[0]["HarmID"]))));
        }

        [Fact]
        public void HarmonizedSummaryByYearGivesItsScriptTheStateAndTheAgency()
        {
            using (var site = _state.SignIn())
            {
                // The approver belongs to no agency, so the script gets the text 'null'; the
                // agency user gets its own code.
                Assert.Contains($"var service = '{NoticeState.Services}', merchant = '{_state.InstitutionCode}', agency = 'null';", site.Get("HarmonizedSummaryByYear").Html);
            }
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                Assert.Contains($"merchant = '{_state.InstitutionCode}', agency = '{_state.AgencyCode}';", site.Get("HarmonizedSummaryByYear").Html);
            }
        }

        [Fact]
        public void LgaReportListsTheNoticesOfThePayersOfTheChosenLocalGovernment()
        {
            var ade = _state.Payer("Ade Stores", _state.FirstLga);
            var bola = _state.Payer("Bola Ventures", _state.FirstLga);
            var chika = _state.Payer("Chika Foods", _state.SecondLga);
            // The first local government holds 1000 + 2500 = 3500 over 2 items, and the first
            // payer's notice is paid 250. The second holds only the third payer's 800.
            _state.Assess(ade, "Ade Stores", true, 1000m);
            _state.Assess(bola, "Bola Ventures", false, 2500m);
            _state.Assess(chika, "Chika Foods", false, 800m);
            NoticeState.Pay(NoticeState.Reference(_state.Notice(ade)), 250m);
            _state.Notice(bola);
            _state.Notice(chika);
            using (var site = _state.SignIn())
            {
                var page = site.Post(site.Get("LgaReport"), null, new Dictionary<string, string> { ["Ddltaxyear"] = NoticeState.Year }, "Ddltaxyear");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlLga"] = _state.FirstLga.ToString() }, "DdlLga");
                Assert.Equal("2", page.Text("LblAssItem"));
                Assert.Equal("3,500.00", page.Text("LblAssAmt"));
                Assert.Equal("250.00", page.Text("LblPayAmt"));
                Assert.DoesNotContain(chika, page.Html);

                page = site.Post(page, null, new Dictionary<string, string> { ["DdlLga"] = _state.SecondLga.ToString() }, "DdlLga");
                Assert.Equal("1", page.Text("LblAssItem"));
                Assert.Equal("800.00", page.Text("LblAssAmt"));
                // The first row's details link moves to /PendingAsstDetails.
                Assert.Equal("/PendingAsstDetails", site.Post(page, null, null, "rptSumHarmonizedByLga$ctl01$LnkViewDetails").Url.AbsolutePath);
            }
        }

        [Fact]
        public void ThePayerSummariesNeedAnAgencyAndAPayerChosenFirst()
        {
            using (var site = _state.SignIn())
            {
                // Without an agency and a payer chosen first, both pages move to /Issues.
                Assert.EndsWith("/Issues", site.Get("PayaHarmSum").Url.AbsolutePath);
                Assert.EndsWith("/Issues", site.Get("HarmSumDetail").Url.AbsolutePath);
            }
        }
    }
}
