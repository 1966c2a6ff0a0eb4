/*
 * Drives the payer setup pages end to end as the signed-in administrator, then reads the database
 * to confirm what each page action stored. Each test first seeds its own rate, payer, setup and
 * assessment rows through PayerData. It then opens a SiteClient, posts the page's forms and checks
 * the message labels, and after the client is disposed it checks rows through PayerData.Setup and
 * TestDb. OpenSetup, Chosen and Tick hold the repeated page sequences: choosing a payer and
 * opening a setup for modification, filling the hidden fields the page's script would set, and
 * ticking one payer's row on an approval list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Xunit;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Payer setup and approval: ~/CreatePayer, ~/CreatedRevenuePayer, ~/PayerApp, ~/PayerSetUpModificationApp,
    /// ~/DisapprovedPayerSetup, ~/DisablePayer, ~/EditPayerDetails, ~/CleanDuplicate, as the signed-in administrator
    /// (agency 1, the board).
    /// </summary>
    public class PayerSetupTests
    {
        /// <summary>
        /// Each test opens its own client with the administrator's sign-in and disposes it through
        /// a using block, so no session carries over from one test to the next.
        /// </summary>
        private static SiteClient SignedIn()
        {
            var site = new SiteClient();
            site.SignIn("admin", "Admin@123");
            return site;
        }

        /// <summary>
        /// Turns name/value pairs into posted form fields. Convert.ToString renders numbers such as
        /// AgentId as text and turns a null value into an empty string. Two pairs with the same
        /// name make ToDictionary throw.
        /// </summary>
        private static Dictionary<string, string> Fields(params (string Name, object Value)[] fields) =>
            fields.ToDictionary(f => f.Name, f => Convert.ToString(f.Value));

        /// <summary>What the page's script copies from the chosen rate's lists into the hidden fields.</summary>
        private static Dictionary<string, string> Chosen(PayerData.Rate rate, string unpaid) => Fields(
            ("HfRevName", rate.RevenueName), ("HfRevNameValue", rate.RevenueId), ("Hfcatname", rate.CategoryName), ("HfcatnameValue", rate.CategoryId),
            ("Hfcatgrpname", rate.CategoryType), ("HfcatgrpnameValue", rate.CategTypeId), ("HfselectedDdlLocal", rate.LocationName),
            ("HfselectedDdlLocalValue", rate.LocationId), ("HfDdlFreName", "Annual"), ("HfDdlFreNameValue", rate.RevdespId),
            ("HfDdlAmount", rate.Amount.ToString("0.00")), ("HfDdlAmountValue", rate.RevLocId), ("HfAmtbyQuatity", rate.Amount.ToString("0.00")),
            ("txtAmount", unpaid));

        /// <summary>~/CreatePayer with the payer chosen and the setup shown by the rate's revenue name opened for modification.</summary>
        private static SitePage OpenSetup(SiteClient site, PayerData.Payer payer, PayerData.Rate rate)
        {
            // Three requests in order: load the page, post back from DdlPayer with the payer
            // selected so that payer's setups are listed, then post back from the lnkEdit link in
            // the row showing the rate's revenue name.
            var page = site.Get("CreatePayer");
            page = site.Post(page, null, Fields(("DdlPayer", payer.AgentId)), "DdlPayer");
            // Fails early with a clear message when the setup is not listed, before LinkTarget
            // searches the page for its link.
            Assert.Contains(rate.RevenueName, page.Html);
            return site.Post(page, null, null, PayerData.LinkTarget(page, "lnkEdit", rate.RevenueName));
        }

        /// <summary>
        /// Ticks the cbSelect box of the one row showing the payer's name and presses the button.
        /// ItemPrefix gives that row's control-name prefix, which the row's TxtReason field shares.
        /// </summary>
        private static SitePage Tick(SiteClient site, string route, string payerName, string button, string reason = null)
        {
            var page = site.Get(route);
            var item = PayerData.ItemPrefix(page, payerName);
            var fields = Fields((item + "cbSelect", "on"));
            // A null reason sends no TxtReason field at all, while a blank string such as " " is
            // sent as typed; the disapproval test relies on this difference.
            if (reason != null) fields[item + "TxtReason"] = reason;
            return site.Post(page, button, fields);
        }

        [Fact]
        public void ModifyingASetupSavesTheNewVersionForApproval()
        {
            // An approved setup of a 1000 rate in agency 1, with one assessment line of 1000, so
            // the setup can be opened for modification.
            var rate = PayerData.NewRate(1, 1000m);
            var payer = PayerData.NewPayer(1);
            var setup = PayerData.NewSetup(payer, rate, 1, true);
            PayerData.NewAssessment(payer, setup, 1, 1000m);
            using (var site = SignedIn())
            {
                var page = OpenSetup(site, payer, rate);
                Assert.Equal("You are now in modification mode", page.Text("LblEditMsg"));

                // Chosen fills the hidden fields from the same rate, so the unpaid amount of 750
                // is the only new value posted.
                page = site.Post(page, "Btnupdate", Chosen(rate, "750"));
                Assert.Equal("Payer modification successful.", page.Text("LblGudMsg"));

                // Until the checker decides, neither version is offered for modification.
                page = site.Post(site.Get("CreatePayer"), null, Fields(("DdlPayer", payer.AgentId)), "DdlPayer");
                Assert.DoesNotContain(rate.RevenueName, page.Html);
            }
            // The original row is kept and flagged rather than changed in place.
            Assert.Equal("Modification Requested", PayerData.Setup(setup)["Action"]);
            // The new version points back to the original through PreviousRevPayerID. Single fails
            // the test if the update stored no such row or more than one.
            var modified = TestDb.Select("SELECT * FROM RevenuePayerSetup WHERE PreviousRevPayerID = @id", ("@id", setup)).Rows.Cast<System.Data.DataRow>().Single();
            Assert.Equal("New Entry For Modification", modified["Action"]);
            Assert.Equal(750m, modified["UnpaidLiabilities"]);
            // Total is the rate amount plus the unpaid amount: 1000 + 750 = 1750.
            Assert.Equal(1750m, modified["Total"]);
            // Assert.Equal on a boxed column value passes only when the CLR type matches as well,
            // so IsApproved must come back as a bool, not as a number.
            Assert.Equal(false, modified["IsApproved"]);
        }

        [Fact]
        public void AnUnchangedSetupIsNotSavedAgain()
        {
            var rate = PayerData.NewRate(1, 400m);
            var payer = PayerData.NewPayer(1);
            // The fifth argument is the setup's unpaid amount, 100, which the update below posts
            // again unchanged.
            var setup = PayerData.NewSetup(payer, rate, 1, true, 100m);
            PayerData.NewAssessment(payer, setup, 1, 400m, 100m);
            using (var site = SignedIn())
            {
                // The same rate and the same unpaid 100 as stored, so the posted combination
                // matches the existing setup exactly.
                var page = site.Post(OpenSetup(site, payer, rate), "Btnupdate", Chosen(rate, "100"));
                Assert.Equal("Selected setup combination already exist against this Payer, Please check your entries and try again.", page.Text("lblBadMessage"));
            }
            // The refused update leaves the setup's Action untouched.
            Assert.Equal("Approved", PayerData.Setup(setup)["Action"]);
        }

        [Fact]
        public void DeletingASetupAwaitsTheCheckersApproval()
        {
            var rate = PayerData.NewRate(1, 300m);
            var payer = PayerData.NewPayer(1);
            var setup = PayerData.NewSetup(payer, rate, 1, true);
            PayerData.NewAssessment(payer, setup, 1, 300m);
            using (var site = SignedIn())
            {
                // BtnDelete posts no fields; the setup deleted is the one OpenSetup opened.
                var page = site.Post(OpenSetup(site, payer, rate), "BtnDelete");
                Assert.Equal("Payer record deleted successfully but pending checker's approval", page.Text("LblGudMsg"));
            }
            // The row is flagged deleted at once, but its Action marks the deletion as waiting for
            // the checker. The disapproval test below shows the flag being cleared again.
            var row = PayerData.Setup(setup);
            Assert.Equal("New Entry For Deletion", row["Action"]);
            Assert.Equal(true, row["IsDeleted"]);
        }

        [Fact]
        public void TheBoardRemovesAnAgencysSetupInTheCleanUp()
        {
            // Both setups belong to a payer of agency 2 and are approved, so the administrator
            // picks that agency on the page before choosing the payer.
            var rate = PayerData.NewRate(2, 500m);
            var payer = PayerData.NewPayer(2);
            var kept = PayerData.NewSetup(payer, rate, 2, true);
            var removed = PayerData.NewSetup(payer, PayerData.NewRate(2, 250m), 2, true);
            using (var site = SignedIn())
            {
                var page = site.Get("CreatedRevenuePayer");
                // The agency and the payer are posted in two postbacks, agency first, with the
                // payer chosen on the page that comes back.
                page = site.Post(page, null, Fields(("ddlMinId", 2)), "ddlMinId");
                page = site.Post(page, null, Fields(("DdlPayer", payer.AgentId)), "DdlPayer");
                Assert.Equal(payer.Utin, page.Text("ChosenAgentUtin"));
                // The row is found by the second setup's rate amount as the page shows it: 250
                // formatted as 250.00.
                page = site.Post(page, null, null, PayerData.LinkTarget(page, "lnkDelete", "250.00"));
                Assert.Equal("Payer setup removed successfully.", page.Text("LblGudMsg"));
            }
            // Only the setup whose link was used is flagged deleted; the payer's other setup
            // stays.
            Assert.Equal(true, PayerData.Setup(removed)["IsDeleted"]);
            Assert.Equal(false, PayerData.Setup(kept)["IsDeleted"]);
        }

        [Fact]
        public void TheCheckerApprovesTwoPayersSetups()
        {
            var rate = PayerData.NewRate(1, 800m);
            var first = PayerData.NewPayer(1);
            var second = PayerData.NewPayer(1);
            // Both setups share one rate and are unapproved, so both payers appear on ~/PayerApp.
            var firstSetup = PayerData.NewSetup(first, rate, 1, false);
            var secondSetup = PayerData.NewSetup(second, rate, 1, false);
            using (var site = SignedIn())
            {
                var page = site.Get("PayerApp");
                Assert.Contains(rate.LocationName, page.Html);
                // Both rows are ticked in a single post.
                var fields = Fields((PayerData.ItemPrefix(page, first.Name) + "cbSelect", "on"), (PayerData.ItemPrefix(page, second.Name) + "cbSelect", "on"));
                page = site.Post(page, "Btnapprd", fields);
                Assert.Equal("Payer setup approved successfully.", page.Text("LblGudMsg"));
                // Approved setups drop off the approval list.
                Assert.DoesNotContain(first.Name, page.Html);
            }
            Assert.Equal(true, PayerData.Setup(firstSetup)["IsApproved"]);
            Assert.Equal(true, PayerData.Setup(secondSetup)["IsApproved"]);
            // One ApprovalDetails row per approved payer, with status 1 and module 3.
            // Convert.ToInt64 makes the count comparable with 2L whatever integer type the driver
            // returns.
            Assert.Equal(2L, Convert.ToInt64(TestDb.Scalar("SELECT COUNT(*) FROM ApprovalDetails WHERE AgentID IN (@a, @b) AND ApprovalStatus = 1 AND ModuleID = 3",
                ("@a", first.AgentId), ("@b", second.AgentId))));
        }

        [Fact]
        public void ASetupNeedingTwoApprovalsStaysPendingAfterTheFirst()
        {
            var payer = PayerData.NewPayer(1);
            // The last two arguments are the unpaid amount, 0, and the number of approvals the
            // setup needs, 2.
            var setup = PayerData.NewSetup(payer, PayerData.NewRate(1, 90m), 1, false, 0, 2);
            using (var site = SignedIn())
            {
                // Tick passes no reason, because approval does not need one.
                var page = Tick(site, "PayerApp", payer.Name, "Btnapprd");
                Assert.Equal("Approval recorded; the payer setup awaits a further approval.", page.Text("LblGudMsg"));
                // The same checker does not get it again.
                Assert.DoesNotContain(payer.Name, site.Get("PayerApp").Html);
            }
            // One approval of the two is recorded, so the setup stays unapproved with
            // ApprovalCount 1. That column must come back as an int for Assert.Equal to pass.
            var row = PayerData.Setup(setup);
            Assert.Equal(false, row["IsApproved"]);
            Assert.Equal(1, row["ApprovalCount"]);
        }

        [Fact]
        public void ApprovingWithoutASelectionIsRefused()
        {
            PayerData.NewSetup(PayerData.NewPayer(1), PayerData.NewRate(1, 50m), 1, false);
            using (var site = SignedIn())
            {
                // Nothing is ticked, so the page refuses before changing any row.
                var page = site.Post(site.Get("PayerApp"), "Btnapprd");
                Assert.Equal("Please make a valid selection.", page.Text("LblMsg"));
            }
        }

        [Fact]
        public void ADisapprovedSetupNeedsAReasonAndIsListedAsDisapproved()
        {
            var rate = PayerData.NewRate(1, 60m);
            var payer = PayerData.NewPayer(1);
            var setup = PayerData.NewSetup(payer, rate, 1, false);
            using (var site = SignedIn())
            {
                // A reason of a single space is refused like an empty one, and the setup is not
                // removed.
                var page = Tick(site, "PayerApp", payer.Name, "Btndisapprd", " ");
                Assert.Equal("Please add a reason for disapproving respectively", page.Text("LblMsg"));
                Assert.Equal(false, PayerData.Setup(setup)["IsDeleted"]);

                // The second try starts from a freshly loaded ~/PayerApp, since Tick loads the
                // route on each call.
                page = Tick(site, "PayerApp", payer.Name, "Btndisapprd", "Wrong location");
                Assert.Equal("Payer setup disapproved.", page.Text("LblGudMsg"));

                // The page loads the disapproved list from the api/welvavan endpoint, so the test
                // checks that the page names that URL and then requests the URL itself.
                page = site.Get("DisapprovedPayerSetup");
                Assert.Contains("api/welvavan/listofDisapproveRevenuePayerSetup?sentMinId=null", page.Html);
                var list = site.Get("api/welvavan/listofDisapproveRevenuePayerSetup?sentMinId=null").Html;
                Assert.Contains(payer.Name, list);
                Assert.Contains("Wrong location", list);
                // With sentMinId=2 the list is filtered to agency 2, which this agency-1 payer is
                // not part of.
                Assert.DoesNotContain(payer.Name, site.Get("api/welvavan/listofDisapproveRevenuePayerSetup?sentMinId=2").Html);
            }
            var row = PayerData.Setup(setup);
            // The disapproved row keeps its reason in DisapproveComment.
            Assert.Equal("Disapproved", row["Action"]);
            Assert.Equal("Wrong location", row["DisapproveComment"]);
        }

        [Fact]
        public void AnApprovedModificationReplacesTheSetupAndReclassifiesTheAssessment()
        {
            var rate = PayerData.NewRate(1, 1000m);
            var payer = PayerData.NewPayer(1);
            var setup = PayerData.NewSetup(payer, rate, 1, true);
            // The assessment line's id is kept so the line can be followed to the replacement
            // setup after approval.
            var line = PayerData.NewAssessment(payer, setup, 1, 1000m);
            using (var site = SignedIn())
            {
                // Requests a modification with unpaid 250, then approves it on
                // ~/PayerSetUpModificationApp in the same session.
                site.Post(OpenSetup(site, payer, rate), "Btnupdate", Chosen(rate, "250"));
                var page = Tick(site, "PayerSetUpModificationApp", payer.Name, "Btnapprd");
                Assert.Equal("Payer setup modification approved successfully.", page.Text("LblGudMsg"));
                // The approval also moves the payer's assessment lines to the new setup; there is
                // one line here.
                Assert.Equal("1 assessment line(s) of the payer reclassified.", page.Text("LblMsg"));
            }
            Assert.Equal("Modified", PayerData.Setup(setup)["Action"]);
            // The replacement is the approved row that points back to the original setup.
            var replacement = Convert.ToInt64(TestDb.Scalar("SELECT RevPayerID FROM RevenuePayerSetup WHERE PreviousRevPayerID = @id AND IsApproved = 1", ("@id", setup)));
            // The line's own totals and its repository's Total are read together by joining on
            // AssReposID.
            var assessed = TestDb.Select("SELECT d.RevPayerID, d.UnpaidLiabilities, d.Total_Liabilities, a.Total FROM PayerAssessDetails d JOIN AssessRepository a ON a.AssReposID = d.AssReposID WHERE d.PayerAssDetailID = @id",
                ("@id", line)).Rows[0];
            Assert.Equal(replacement, Convert.ToInt64(assessed["RevPayerID"]));
            // Rate amount 1000 + unpaid 250 = 1250, on the line and on its repository alike.
            Assert.Equal(1250m, assessed["Total_Liabilities"]);
            Assert.Equal(1250m, assessed["Total"]);
        }

        [Fact]
        public void ADisapprovedDeletionLeavesTheSetupLive()
        {
            var rate = PayerData.NewRate(1, 70m);
            var payer = PayerData.NewPayer(1);
            var setup = PayerData.NewSetup(payer, rate, 1, true);
            PayerData.NewAssessment(payer, setup, 1, 70m);
            using (var site = SignedIn())
            {
                // A deletion request is made first so that the modification approval list has
                // something to disapprove.
                site.Post(OpenSetup(site, payer, rate), "BtnDelete");
                var page = Tick(site, "PayerSetUpModificationApp", payer.Name, "Btndisapprd", "Still trading");
                Assert.Equal("Payer setup deletion disapproved.", page.Text("LblGudMsg"));
            }
            // Disapproving the deletion clears IsDeleted and restores the Action to Approved.
            var row = PayerData.Setup(setup);
            Assert.Equal(false, row["IsDeleted"]);
            Assert.Equal("Approved", row["Action"]);
        }

        [Fact]
        public void APayerIsDisabledForAssessmentWithAReason()
        {
            var payer = PayerData.NewPayer(1);
            // The first setup is 1200 with 300 unpaid; the second is 500 with no unpaid amount.
            var first = PayerData.NewSetup(payer, PayerData.NewRate(1, 1200m), 1, true, 300m);
            var second = PayerData.NewSetup(payer, PayerData.NewRate(1, 500m), 1, true);
            using (var site = SignedIn())
            {
                var page = site.Get("DisablePayer");
                page = site.Post(page, null, Fields(("DdlTaxAgent", payer.AgentId)), "DdlTaxAgent");
                // The unpaid total shown sums both setups' amounts and unpaid amounts: 1200 + 300
                // + 500 = 2,000.00.
                Assert.Equal("2,000.00", page.Match("lblunpaid\">([^<]*)<"));

                // An empty reason is refused, and nothing is disabled.
                page = site.Post(page, "BtnSave", Fields(("TxtReason", "")));
                Assert.Equal("Please give detail reasons for disabling the selected tax payer", page.Text("LblMsg"));
                Assert.Equal(false, PayerData.Setup(first)["Disabled"]);

                // The same page is posted again with a reason. The first setup is then disabled
                // and the second carries the reason, as the checks below show, and the payer drops
                // off the list.
                page = site.Post(page, "BtnSave", Fields(("TxtReason", "Business closed")));
                Assert.Equal("Payer successfully disable for assessment", page.Text("LblGudMsg"));
                Assert.DoesNotContain(payer.Name, page.Html);
            }
            Assert.Equal(true, PayerData.Setup(first)["Disabled"]);
            Assert.Equal("Business closed", PayerData.Setup(second)["ReversalComment"]);
        }

        [Fact]
        public void AFailedQueryOfThePayerPagesReleasesItsConnection()
        {
            // More failures than the pool holds connections (100): each must give its connection back.
            for (var i = 0; i < 101; i++)
            {
                // Both query helpers are run against a procedure that does not exist. Once the
                // pool were used up, opening a connection would fail with a different exception
                // and ThrowsAny<SqlException> would fail.
                Assert.ThrowsAny<SqlException>(() => DbUtils.SqlSelect(new SqlCommand("dbo.NoSuchProcedure") { CommandType = CommandType.StoredProcedure }));
                Assert.ThrowsAny<SqlException>(() => DbUtils.ExecuteSqlCommandWitReturn(new SqlCommand("dbo.NoSuchProcedure") { CommandType = CommandType.StoredProcedure }));
            }
            // A working call after the loop: AgentID -1 matches no payer, so the result is an
            // empty table. The call only gets a connection if none leaked.
            var select = new SqlCommand("dbo.SelExistRevenuePayaDetails") { CommandType = CommandType.StoredProcedure };
            select.Parameters.AddWithValue("@AgentID", -1);
            select.Parameters.AddWithValue("@MinID", "1");
            Assert.Equal(0, DbUtils.SqlSelect(select).Rows.Count);
        }

        [Fact]
        public void APayersDetailsAreFoundByUtinAndCorrectedLocally()
        {
            var payer = PayerData.NewPayer(1);
            var setup = PayerData.NewSetup(payer, PayerData.NewRate(1, 100m), 1, true);
            // The name is upper-cased before posting so the stored name can be compared with
            // exactly what was posted.
            var newName = PayerData.Unique("Renamed").ToUpperInvariant();
            using (var site = SignedIn())
            {
                // Searching by UTIN alone fills the form with the payer's current details.
                var page = site.Post(site.Get("EditPayerDetails"), "btnSearch", Fields(("txtPayerUtin", payer.Utin)));
                Assert.Equal(payer.Name, page.Fields["txtPayerName"]);
                Assert.Equal("1 Test Street", page.Text("lblAddress"));
                Assert.Equal("Central", page.Text("lblLgaName"));
                Assert.Contains("selected=\"selected\" value=\"1\">Central", page.Html);

                // Name, phone and LGA are changed together; DdlLga 2 replaces the LGA selected as
                // 1.
                page = site.Post(page, "BtnUpdates", Fields(("txtPayerName", newName), ("txtPhone", "08099999999"), ("DdlLga", "2")));
                Assert.Equal("Payer details updated successfully.", page.Text("LblMsg"));
            }
            // The new name must appear in MappedPayer, in Payer and in the payer's setup row.
            // LgaID must come back as an int.
            var mapped = TestDb.Select("SELECT AgentName, PhoneNO, LgaID FROM MappedPayer WHERE AgentUTIN = @u", ("@u", payer.Utin)).Rows[0];
            Assert.Equal(newName, mapped["AgentName"]);
            Assert.Equal("08099999999", mapped["PhoneNO"]);
            Assert.Equal(2, mapped["LgaID"]);
            Assert.Equal(newName, TestDb.Scalar("SELECT AgentName FROM Payer WHERE AgentUTIN = @u", ("@u", payer.Utin)));
            Assert.Equal(newName, PayerData.Setup(setup)["AgentName"]);
        }

        [Fact]
        public void SearchingWithoutAUtinAsksForOne()
        {
            using (var site = SignedIn())
            {
                // Both pages give the same message for a search without a UTIN.
                Assert.Equal("Please enter a vlaid Payer Utin", site.Post(site.Get("EditPayerDetails"), "btnSearch").Text("LblMsg"));
                Assert.Equal("Please enter a vlaid Payer Utin", site.Post(site.Get("CleanDuplicate"), "btnSearch").Text("LblMsg"));
            }
        }

        [Fact]
        public void ADuplicatedUnpaidAssessmentLineIsDisabled()
        {
            var payer = PayerData.NewPayer(2);
            var setup = PayerData.NewSetup(payer, PayerData.NewRate(2, 400m), 2, true);
            // The last argument is the line's reference, RV-DUP-1, which is used later to find it
            // on the page.
            var line = PayerData.NewAssessment(payer, setup, 2, 400m, 0, "RV-DUP-1");
            var repos = Convert.ToInt64(TestDb.Scalar("SELECT AssReposID FROM PayerAssessDetails WHERE PayerAssDetailID = @id", ("@id", line)));
            // A second line in the same repository with the same amount and setup, differing only
            // by its reference.
            var duplicate = PayerData.AddLine(payer, repos, "x", setup, 2, 400m, 0, "RV-DUP-2");
            // Brings the repository total up to both lines, 2 × 400 = 800, so the removal can be
            // seen taking 400 off.
            TestDb.Execute("UPDATE AssessRepository SET TotalAmount = 800, Total = 800 WHERE AssReposID = @id", ("@id", repos));
            using (var site = SignedIn())
            {
                var page = site.Post(site.Get("CleanDuplicate"), "btnSearch", Fields(("DdlMin", 2), ("txtPayerUtin", payer.Utin)));
                Assert.Contains("RV-DUP-1", page.Html);
                // Follows the lnkDelete link in the RV-DUP-2 row.
                page = site.Post(page, null, null, PayerData.LinkTarget(page, "lnkDelete", "RV-DUP-2"));
                Assert.DoesNotContain("RV-DUP-2", page.Html);
            }
            Assert.Equal(true, TestDb.Scalar("SELECT IsDeleted FROM PayerAssessDetails WHERE PayerAssDetailID = @id", ("@id", duplicate)));
            // 800 − 400 = 400: the repository total drops by the removed line's amount.
            Assert.Equal(400m, TestDb.Scalar("SELECT Total FROM AssessRepository WHERE AssReposID = @id", ("@id", repos)));
        }
    }
}
