/*
 * Tests the assessment revision, reversal and printing pages end to end: each test seeds
 * assessments through AssessmentState, signs in as the agency or board user, posts the page's form
 * through SiteClient, and checks both the message label and the database rows. Revision moves
 * through three stages: the agency requests it, the agency approves or disapproves it, and the
 * board approves or disapproves it. Requested and Forward write the first two stages straight into
 * the tables, so the later-stage tests start at the right point without going through the pages.
 * Each test creates its own payers and assessments.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Xunit;
using Zaldetor.DataAccess.Utils;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>Module: revising, reversing and printing assessments (~/RevisedAssPayer, ~/AppRevisedPayer,
    /// ~/PayerAssessmentHarmonizedApproval, ~/PrintAssess, ~/BasisOfAssessment).</summary>
    public class RevisingAssessmentsTests
    {
        // The revision page offers the latest tax year only, the current one, in which the site raises assessments.
        private static readonly int Year = DateTime.Now.Year;

        /// <summary>
        /// xUnit builds a new class instance for every test, so each test gets a fresh
        /// AssessmentState and shares no seeded state with the others.
        /// </summary>
        private readonly AssessmentState _state = new AssessmentState();

        /// <summary>
        /// Selects the assessment's payer in the DdlTaxAgent dropdown and posts back with no
        /// button. The returned page is the one that lists that payer's assessments and carries the
        /// Save form.
        /// </summary>
        private static SitePage ChoosePayer(SiteClient site, Assessment assessment)
        {
            var page = site.Get("RevisedAssPayer");
            return site.Post(page, null, new Dictionary<string, string> { ["DdlTaxAgent"] = assessment.AgentId.ToString() }, "DdlTaxAgent");
        }

        /// <summary>What a revision request leaves: the assessment taken out, awaiting the agency's approval.</summary>
        private Assessment Requested(int year, int type, long agentId = 0)
        {
            // Starts from an approved assessment, then sets by hand the columns a revision request
            // sets, on both the header row and its detail rows (joined by AssReposID). In these
            // tests, type 1 means revising all previous assessments and type 2 means revising only
            // the selected one.
            var assessment = _state.Assess(_state.AgencyMinId, year, approved: true, agentId: agentId);
            TestDb.Execute(@"UPDATE AssessRepository SET IsDeleted = 1, ReversalRequest = 1, ReversalTypeID = @t, ReversalType = 'Test', ReversalComment = 'Wrong rate' WHERE AssReposID = @id;
                             UPDATE PayerAssessDetails SET IsDeleted = 1, ReversalRequest = 1 WHERE AssReposID = @id", ("@t", type), ("@id", assessment.Id));
            return assessment;
        }

        private static void Forward(Assessment assessment)
        {
            // Raises HarmRequest on the header and its details, the same flag the agency's
            // approval sets (as the forwarding test checks). This puts the reversal in the board's
            // approval list.
            TestDb.Execute("UPDATE AssessRepository SET HarmRequest = 1 WHERE AssReposID = @id; UPDATE PayerAssessDetails SET HarmRequest = 1 WHERE AssReposID = @id",
                ("@id", assessment.Id));
        }

        [Fact]
        public void RevisingTheSelectedAssessmentTakesItOutToAwaitApproval()
        {
            var assessment = _state.Assess(_state.AgencyMinId, Year, approved: true);
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var chosen = ChoosePayer(site, assessment);
                Assert.Contains(assessment.RefNo + "/2", chosen.Html);
                // Validation runs in a fixed order: first the missing reason is reported, then,
                // once a reason is given, the missing request type.
                Assert.Equal("Please add reason for reversal", site.Post(chosen, "BtnSave", new Dictionary<string, string> { ["DdlTaxAgent"] = assessment.AgentId.ToString() }).Text("LblMsg"));
                Assert.Equal("Please select a valid request type", site.Post(chosen, "BtnSave", new Dictionary<string, string>
                {
                    ["DdlTaxAgent"] = assessment.AgentId.ToString(), ["TxtReason"] = "Wrong category"
                }).Text("LblMsg"));
                var done = site.Post(chosen, "BtnSave", new Dictionary<string, string>
                {
                    ["DdlTaxAgent"] = assessment.AgentId.ToString(), ["TxtReason"] = "Wrong category", ["RequestType"] = "2"
                });
                // Request type 2 returns the Fresh Assessment wording, while type 1 in the next
                // test returns the Re-Assess Payer wording.
                Assert.Equal("Payer Assessment Revised Successful; when approved you will re-assess the payer from Fresh Assessment Page", done.Text("LblGudMsg"));
            }

            var header = AssessmentState.Header(assessment.Id);
            Assert.True((bool)header["IsDeleted"] && (bool)header["ReversalRequest"]);
            Assert.Equal(2, header["ReversalTypeID"]);
            Assert.Equal("Wrong category", header["ReversalComment"]);
        }

        [Fact]
        public void RevisingAllPreviousAssessmentsTakesOutTheEarlierYearsToo()
        {
            var earlier = _state.Assess(_state.AgencyMinId, Year - 1, approved: true);
            // Both assessments use the same agent id, so they belong to one payer. The type 1
            // request posted for the latest year must also mark the earlier year, as the loop
            // below checks.
            var latest = _state.Assess(_state.AgencyMinId, Year, approved: true, agentId: earlier.AgentId);
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var done = site.Post(ChoosePayer(site, latest), "BtnSave", new Dictionary<string, string>
                {
                    ["DdlTaxAgent"] = latest.AgentId.ToString(), ["TxtReason"] = "Not our payer", ["RequestType"] = "1"
                });
                Assert.Equal("Payer Assessment Revised Successful; when approved you can re-assess from the Re-Assess Payer", done.Text("LblGudMsg"));
                // Awaiting approval, the payer is no longer offered for revision.
                Assert.DoesNotContain(">Payer " + latest.Utin + "<", site.Get("RevisedAssPayer").Html);
            }

            foreach (var assessment in new[] { earlier, latest })
            {
                Assert.Equal(1, AssessmentState.Header(assessment.Id)["ReversalTypeID"]);
                Assert.True((bool)AssessmentState.Header(assessment.Id)["ReversalRequest"]);
            }
        }

        [Fact]
        public void ARevisionIsNotRequestedTwice()
        {
            var assessment = _state.Assess(_state.AgencyMinId, Year, approved: true);
            // Calls the stored procedure directly rather than through the page and returns the
            // affected row count. The assessment id is passed as a string.
            int Request()
            {
                using (var con = new SqlConnection(Constants.Conn))
                using (var cmd = new SqlCommand("usp_RevisedPayerAssmt_Done", con) { CommandType = CommandType.StoredProcedure })
                {
                    cmd.Parameters.AddWithValue("@AgentID", assessment.AgentId);
                    cmd.Parameters.AddWithValue("@InstitutionCode", _state.InstitutionCode);
                    cmd.Parameters.AddWithValue("@MinID", _state.AgencyMinId);
                    cmd.Parameters.AddWithValue("@AssReposID", assessment.Id.ToString());
                    cmd.Parameters.AddWithValue("@ReversalComment", "Twice");
                    cmd.Parameters.AddWithValue("@requestTypeVal", 2);
                    con.Open();
                    return cmd.ExecuteNonQuery();
                }
            }

            Assert.True(Request() > 0);
            // The second identical call must change nothing, because a request is already pending
            // for the assessment.
            Assert.Equal(0, Request());
        }

        [Fact]
        public void TheAgencyForwardsAReversalToTheBoardOrDisapprovesItWithAReason()
        {
            var forwarded = Requested(Year, 2);
            var refused = Requested(Year, 2);
            using (var site = _state.SignIn(_state.AgencyUser))
            {
                var page = site.Get("AppRevisedPayer");
                // Posting with no row ticked is rejected before any reason check.
                Assert.Equal("Please make a valid selection.", site.Post(page, "Btnapprd").Text("LblMsg"));
                // Row returns the grid row's control-name prefix. Appending a control id such as
                // cbSelect or TxtReason gives the form field name for that row.
                var row = AssessmentState.Row(page, refused.Id);
                Assert.Equal("Please add a reason for disapproving respectively",
                    site.Post(page, "Btndisapprd", new Dictionary<string, string> { [row + "cbSelect"] = "on" }).Text("LblMsg"));
                Assert.Equal("Reversal disapproved; the assessment stands", site.Post(page, "Btndisapprd",
                    new Dictionary<string, string> { [row + "cbSelect"] = "on", [row + "TxtReason"] = "Rate is right" }).Text("LblMsg"));

                // The page is fetched again so that the row prefix is read from the grid as it
                // stands after the disapproval.
                page = site.Get("AppRevisedPayer");
                Assert.Equal("Reversal approved; it awaits the board's approval", site.Post(page, "Btnapprd",
                    new Dictionary<string, string> { [AssessmentState.Row(page, forwarded.Id) + "cbSelect"] = "on" }).Text("LblMsg"));
            }

            Assert.True((bool)AssessmentState.Header(forwarded.Id)["HarmRequest"]);
            var restored = AssessmentState.Header(refused.Id);
            // A disapproval undoes the request: the header is no longer deleted or pending
            // reversal.
            Assert.False((bool)restored["IsDeleted"] || (bool)restored["ReversalRequest"]);
            // The reason is stored on the detail rows. MAX folds the several detail rows into one
            // value.
            Assert.Equal("Rate is right", TestDb.Scalar("SELECT MAX(ReversalDisapprovedComment) FROM PayerAssessDetails WHERE AssReposID = @id", ("@id", refused.Id)));
        }

        [Fact]
        public void TheBoardReversesAllPreviousAssessmentsCreditsTheLedgerAndDelistsThePayer()
        {
            var earlier = Requested(Year - 1, 1);
            var latest = Requested(Year, 1, earlier.AgentId);
            Forward(earlier);
            Forward(latest);
            // Seeds the payer's mapping and revenue setup with Amount 1000, UnpaidLiabilities 0
            // and Total 1000. This lets the test check that the board approval delists the payer
            // and changes the unpaid liabilities.
            TestDb.Execute(@"INSERT INTO MappedPayer (AgentID, AgentUTIN, MinID, InstitutionCode) VALUES (@a, @u, @m, @i);
                             INSERT INTO RevenuePayerSetup (AgentID, AgentUTIN, RevdespID, MinID, InstitutionCode, Amount, UnpaidLiabilities, Total, IsApproved)
                             VALUES (@a, @u, 11, @m, @i, 1000, 0, 1000, 1)",
                ("@a", earlier.AgentId), ("@u", earlier.Utin), ("@m", _state.AgencyMinId), ("@i", _state.InstitutionCode));
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("PayerAssessmentHarmonizedApproval");
                Assert.Equal("Please make a valid selection.", site.Post(page, "Btnapprd").Text("LblMsg"));
                // Only the latest year's row is ticked. Because the request type is 1, the
                // approval must still reverse the earlier year as well.
                var done = site.Post(page, "Btnapprd", new Dictionary<string, string> { [AssessmentState.Row(page, latest.Id) + "cbSelect"] = "on" });
                Assert.Equal("Reversal approved; the payer's previous assessments are reversed", done.Text("LblGudMsg"));
            }

            Assert.True((bool)AssessmentState.Header(earlier.Id)["IsReversed"] && (bool)AssessmentState.Header(latest.Id)["IsReversed"]);
            // The test expects the ledger credits for the payer's UTIN to total 3500 and
            // UnpaidLiabilities to move from the seeded 0 to 500.
            Assert.Equal(3500m, TestDb.Scalar("SELECT SUM(Credit) FROM PayaPaymentLedger WHERE AgentUTIN = @u", ("@u", latest.Utin)));
            Assert.True((bool)TestDb.Scalar("SELECT IsDeleted FROM MappedPayer WHERE AgentUTIN = @u", ("@u", latest.Utin)));
            Assert.Equal(500m, TestDb.Scalar("SELECT UnpaidLiabilities FROM RevenuePayerSetup WHERE AgentUTIN = @u", ("@u", latest.Utin)));
        }

        [Fact]
        public void TheBoardDisapprovesAReversalWithAReason()
        {
            var assessment = Requested(Year, 2);
            Forward(assessment);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                var page = site.Get("PayerAssessmentHarmonizedApproval");
                var row = AssessmentState.Row(page, assessment.Id);
                Assert.Equal("Please add a reason for disapproving respectively",
                    site.Post(page, "Btndisapprd", new Dictionary<string, string> { [row + "cbSelect"] = "on" }).Text("LblMsg"));
                Assert.Equal("Reversal disapproved; the assessment stands", site.Post(page, "Btndisapprd",
                    new Dictionary<string, string> { [row + "cbSelect"] = "on", [row + "TxtReason"] = "Keep it" }).Text("LblMsg"));
            }

            var header = AssessmentState.Header(assessment.Id);
            // After the board's disapproval, all three flags must be clear: the assessment is
            // restored and not reversed.
            Assert.False((bool)header["IsDeleted"] || (bool)header["ReversalRequest"] || (bool)header["IsReversed"]);
        }

        [Fact]
        public void PrintingAnAssessmentShowsItsLinesAndOutstandingTotal()
        {
            // The year is fixed at 2025 instead of Year, so the print page is checked for that
            // year whatever the current date is.
            var assessment = _state.Assess(_state.AgencyMinId, 2025, approved: true);
            using (var board = _state.SignIn(_state.BoardUser))
            using (var agency = _state.SignIn(_state.AgencyUser))
            {
                // The same print page is checked for both roles, each in its own signed-in client.
                foreach (var printed in new[] { board.Get("PrintAssess?id=" + assessment.Id), agency.Get("PrintAssess?id=" + assessment.Id) })
                {
                    Assert.Equal("Payer " + assessment.Utin, printed.Text("LblAgentName"));
                    Assert.Equal("Agency " + _state.InstitutionCode, printed.Text("LblMinName"));
                    Assert.Contains(assessment.RefNo + "/2", printed.Html);
                    // The pattern allows any attributes between the lblunpaid id and the 3,500.00
                    // value.
                    Assert.Matches("lblunpaid[^>]*>3,500.00<", printed.Html);
                }
                // An id that matches no assessment shows the not-found message instead of a
                // printout.
                Assert.Equal("No Record Found, please try again.", board.Get("PrintAssess?id=0").Text("LblMsg"));
            }
        }

        [Fact]
        public void TheBasisOfAssessmentListsThePayersApprovedLinesOfTheYear()
        {
            var assessment = _state.Assess(_state.AgencyMinId, 2025, approved: true);
            using (var site = _state.SignIn(_state.BoardUser))
            {
                // The payer is chosen on PendingAsstStatus first. The hidden field takes the UTIN
                // wrapped in double quotes.
                site.Post(site.Get("PendingAsstStatus"), "BtnViewDetails", new Dictionary<string, string>
                {
                    ["Ddltaxyear"] = "2025",
                    ["hfSelectedPayerToView"] = "\"" + assessment.Utin + "\""
                });
                // BasisOfAssessment is requested without a query string, so it depends on the
                // selection posted just before in the same signed-in client.
                var basis = site.Get("BasisOfAssessment");
                Assert.Equal("Payer " + assessment.Utin, basis.Text("LblAgentName"));
                Assert.Contains("Hawking", basis.Html);
                // In the Total Assessment row, the pattern skips one cell and expects 3,500.00 in
                // the cell after it.
                Assert.Matches("Total Assessment</td><td[^>]*>[^<]*</td><td[^>]*>3,500.00<", basis.Html);
            }
        }
    }
}
