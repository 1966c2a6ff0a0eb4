/*
 * Checks revenue locations, the rate amounts set per location and sub-category, and their
 * approvals. Some tests go through the site as the administrator and others call the application
 * services directly. NewRevenue creates a fresh revenue head with one category and the
 * sub-categories Large and Small, and NewLocation and NewSetup seed locations and rate setups, so
 * each test starts from its own rows. Approve marks a revenue's setup approved straight in the
 * database. Field and Check find the generated control names of a repeater row in the returned
 * HTML, by a cell's text or a hidden field's value, so the tests can post that row's inputs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Revenue locations, their amounts per rate setup and the approvals (~/RevenueLocation, ~/Revenuesetup,
    /// ~/RevenueModify, ~/RevenueLocApp, ~/RevenueApp, ~/ApproveRateModification), signed in as the administrator
    /// (agency MinID 1, institution 1). Each test makes its own revenue head with a category and two sub-categories.
    /// </summary>
    public class RevenueLocationsTests
    {
        /// <summary>
        /// The ids NewRevenue inserts: the revenue head, its one category and its two
        /// sub-categories.
        /// </summary>
        private sealed class Revenue
        {
            /// <summary>
            /// LargeId and SmallId are CategTypeID values from RevenueCategrpDetails, passed
            /// wherever a sub-category id is asked for.
            /// </summary>
            public int Id, CategoryId, LargeId, SmallId;
        }

        [Fact]
        public void LocationsAreNamedRenamedAndDeleted()
        {
            var revenue = NewRevenue();
            using (var site = SignedIn())
            {
                // Choosing the revenue posts back from DdlRevName before any location is added for
                // it.
                var page = site.Post(site.Get("RevenueLocation"), null, new Dictionary<string, string> { ["DdlRevName"] = revenue.Id.ToString() }, "DdlRevName");
                page = AddLocation(site, page, "Ikeja");
                Assert.Equal("Location created successfully and is awaiting approval", page.Text("LblGudMsg"));
                page = AddLocation(site, page, "Epe");
                // The result page of the blank name is not kept; the next steps continue from the
                // page returned after Epe was added.
                Assert.Equal("Please enter location name", AddLocation(site, page, " ").Text("lblBadMessage"));

                // The edit button is found in the row whose cell ends with Epe, then Btnedit saves
                // the new text.
                page = site.Post(page, Field(page, "Epe", "BtnEditRow"));
                page = site.Post(page, "Btnedit", new Dictionary<string, string> { ["txtlocnamedits"] = "Epe North" });
                Assert.Equal("Location updated successfully and is awaiting approval", page.Text("LblGudMsg"));
                // The delete message has no note about approval, and the live query below no
                // longer finds Ikeja.
                page = site.Post(page, Field(page, "Ikeja", "BtnDeleteRow"));
                Assert.Equal("Location deleted successfully", page.Text("LblGudMsg"));
            }
            var live = TestDb.Select("SELECT LocationName, IsApproved, MaxApprovedCount FROM RevenueLocation WHERE RevenueID = @r AND IsDeleted = 0", ("@r", revenue.Id));
            // Single proves that exactly one live location remains: the rename changed the Epe row
            // rather than adding one, and Ikeja is gone.
            Assert.Equal("Epe North", live.Rows.Cast<DataRow>().Single()["LocationName"]);
            // The renamed location is still unapproved and needs one approval.
            Assert.Equal(false, live.Rows[0]["IsApproved"]);
            Assert.Equal(1, live.Rows[0]["MaxApprovedCount"]);

            // The same kind of rename through RevLocationNameServices directly, with the row found
            // by its current name.
            var renamed = new RevLocationNameServices().RevenueLocation_Update(new RevenueLocation
            {
                LocationId = LocationId(revenue, "Epe North"), LocationName = "Epe South", RevenueId = revenue.Id, MinId = 1, InstitutionCode = 1,
                LastModifiedBy = "admin", MaxApprovedCount = 1
            });
            // The test takes a null ErrMsg as success.
            Assert.Null(renamed.ErrMsg);
            Assert.Equal("Epe South", TestDb.Scalar("SELECT LocationName FROM RevenueLocation WHERE RevenueID = @r AND IsDeleted = 0", ("@r", revenue.Id)));
        }

        [Fact]
        public void ALocationNameIsUniquePerRevenue()
        {
            var revenue = NewRevenue();
            // Two approved locations, so each attempt below would make their names clash.
            NewLocation(revenue, "Ikeja", true);
            NewLocation(revenue, "Epe", true);
            using (var site = SignedIn())
            {
                var page = site.Post(site.Get("RevenueLocation"), null, new Dictionary<string, string> { ["DdlRevName"] = revenue.Id.ToString() }, "DdlRevName");
                // Adding a second Epe is refused with a message that names it.
                Assert.Equal("The location Epe already exists for this revenue", AddLocation(site, page, "Epe").Text("lblBadMessage"));

                // Renaming Epe to Ikeja is refused the same way.
                page = site.Post(page, Field(page, "Epe", "BtnEditRow"));
                page = site.Post(page, "Btnedit", new Dictionary<string, string> { ["txtlocnamedits"] = "Ikeja" });
                Assert.Equal("The location Ikeja already exists for this revenue", page.Text("lblBadMessage"));
            }
            // Neither attempt added a row. Convert.ToInt32 evens out the integer type the count
            // comes back as.
            Assert.Equal(2, Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM RevenueLocation WHERE RevenueID = @r AND IsDeleted = 0", ("@r", revenue.Id))));
        }

        [Fact]
        public void LocationsAreApprovedAndDisapproved()
        {
            var revenue = NewRevenue();
            // Both locations start unapproved, so ~/RevenueLocApp lists them.
            var ikeja = NewLocation(revenue, "Ikeja", false);
            var epe = NewLocation(revenue, "Epe", false);
            using (var site = SignedIn())
            {
                var page = site.Get("RevenueLocApp");
                // With nothing ticked the page refuses. Its result is not kept, so the next post
                // uses the list as first loaded.
                Assert.Equal("Please make a valid selection.", site.Post(page, "Btnapprd").Text("LblMsg"));

                // Check finds Ikeja's row by the value of its HiddenLocationID field and ticks
                // that row's chkRow box.
                page = site.Post(page, "Btnapprd", Check(page, "HiddenLocationID", ikeja, "chkRow"));
                Assert.Equal("Location approved successfully", page.Text("LblMsg"));
                // The disapproval sends a reason in the same row's TxtReason field.
                page = site.Post(page, "Btndisapprd", Check(page, "HiddenLocationID", epe, "chkRow", "Not a revenue office"));
                Assert.Equal("Location disapproved successfully", page.Text("LblMsg"));
                // The disapproved location's id no longer appears as any field value on the page.
                Assert.DoesNotContain("value=\"" + epe + "\"", page.Html);
            }
            Assert.Equal(true, TestDb.Scalar("SELECT IsApproved FROM RevenueLocation WHERE LocationID = @l", ("@l", ikeja)));
            // Disapproval deletes the row softly: its comment is read from the row with IsDeleted
            // = 1.
            Assert.Equal("Not a revenue office", TestDb.Scalar("SELECT DisapproveComment FROM RevenueLocation WHERE LocationID = @l AND IsDeleted = 1", ("@l", epe)));
        }

        [Fact]
        public void ALocationNeedsItsNumberOfApprovalsFromDifferentUsers()
        {
            var revenue = NewRevenue();
            var ikeja = NewLocation(revenue, "Ikeja", false);
            // This location needs two approvals, set directly after it is created.
            TestDb.Execute("UPDATE RevenueLocation SET MaxApprovedCount = 2 WHERE LocationID = @l", ("@l", ikeja));
            var service = new ApprovalDetailService();

            // Approver(1, …) and Approver(2, …) act as two different users through ApprovalId. The
            // first approval is counted but does not approve the location.
            Assert.Equal("Approval recorded: 1 of 2 approvals", service.LocationApprovalDetails(Approver(1, ikeja), ikeja, new RevenueLocation()).ErrMsg);
            // The same user approving again is refused and not counted.
            Assert.Equal("You have already approved this location", service.LocationApprovalDetails(Approver(1, ikeja), ikeja, new RevenueLocation()).ErrMsg);
            // The second argument, 1, is the first approver's id; once that user has approved the
            // location, it is left out of their list.
            Assert.DoesNotContain(new RevLocationNameServices().RevenueLocation_ListApproval(new RevenueLocation { MinId = 1, InstitutionCode = 1 }, 1), l => l.LocationId == ikeja);
            Assert.Equal(false, TestDb.Scalar("SELECT IsApproved FROM RevenueLocation WHERE LocationID = @l", ("@l", ikeja)));

            // The second user's approval reaches the count of 2, and the location is approved.
            Assert.Equal("Location approved successfully", service.LocationApprovalDetails(Approver(2, ikeja), ikeja, new RevenueLocation()).ErrMsg);
            Assert.Equal(true, TestDb.Scalar("SELECT IsApproved FROM RevenueLocation WHERE LocationID = @l", ("@l", ikeja)));
        }

        [Fact]
        public void AmountsAreSetForEveryApprovedLocationOfARevenueCategoryAndSubCategory()
        {
            var revenue = NewRevenue();
            // Two approved locations and one unapproved one; only approved locations are offered
            // for an amount.
            var ikeja = NewLocation(revenue, "Ikeja", true);
            var epe = NewLocation(revenue, "Epe", true);
            NewLocation(revenue, "Badagry", false);
            using (var site = SignedIn())
            {
                // OpenSetup chooses the Large sub-category with frequency 2.
                var page = OpenSetup(site, revenue, revenue.LargeId);
                Assert.DoesNotContain("Badagry", page.Html);
                // Each amount box is found by its row's location name.
                page = site.Post(page, "BtnSave", new Dictionary<string, string>
                {
                    [Field(page, "Ikeja", "txtAmount")] = "500",
                    [Field(page, "Epe", "txtAmount")] = "750.50"
                });
                Assert.Equal("Revenue rate setup saved successfully and is awaiting approval", page.Text("LblGudMsg"));
            }
            // Ordered by amount, so Ikeja's 500 comes before Epe's 750.50.
            var rows = TestDb.Select("SELECT LocationID, Amount, IsApproved, FrequencyID, CategoryType FROM VwRevCatTypeLocComp WHERE RevenueID = @r ORDER BY Amount", ("@r", revenue.Id));
            // ItemArray holds the column values in query order, and Assert.Equal compares them one
            // by one. Each column must therefore come back with the expected CLR type: int,
            // decimal, bool, int and string.
            Assert.Equal(new object[] { ikeja, 500.00m, false, 2, "Large" }, rows.Rows[0].ItemArray);
            Assert.Equal(new object[] { epe, 750.50m, false, 2, "Large" }, rows.Rows[1].ItemArray);
        }

        [Fact]
        public void ASetupCombinationIsOnlySetOnceAndOpensForModification()
        {
            var revenue = NewRevenue();
            var ikeja = NewLocation(revenue, "Ikeja", true);
            // An existing setup of Ikeja at 500 for the Large sub-category, saved through the
            // service.
            NewSetup(revenue, revenue.LargeId, (ikeja, 500m));
            using (var site = SignedIn())
            {
                var page = OpenSetup(site, revenue, revenue.LargeId);
                // Choosing the same combination again shows a message pointing to modification and
                // lists the stored 500.00.
                Assert.Equal("The selected Revenue and it's combinations has been previously setup, you can modify as applicable", page.Text("LblMsg"));
                Assert.Contains("500.00", page.Html);

                // A fixed control name for the edit button of the one listed setup; pressing it
                // moves to ~/RevenueModify with the stored amount filled in.
                page = site.Post(page, "RepeaterRevenueRateNew$ctl01$BtnEditRow");
                Assert.EndsWith("/RevenueModify", page.Url.AbsolutePath);
                Assert.Equal("You are now in modification mode", page.Text("LblEditMsg"));
                Assert.Equal("500.00", page.Fields["RptRevenueLocation$ctl01$txtAmount"]);
            }
        }

        [Fact]
        public void AmountsNotYetApprovedAreChangedAndNewLocationsAdded()
        {
            var revenue = NewRevenue();
            var ikeja = NewLocation(revenue, "Ikeja", true);
            var epe = NewLocation(revenue, "Epe", true);
            // Two unapproved amounts, so the change below is written at once.
            NewSetup(revenue, revenue.LargeId, (ikeja, 500m), (epe, 600m));
            using (var site = SignedIn())
            {
                var page = OpenModify(site, revenue);
                page = site.Post(page, "BtnSave", new Dictionary<string, string> { [Field(page, "Ikeja", "txtAmount")] = "550", [Field(page, "Epe", "txtAmount")] = "650" });
                // Unapproved amounts are overwritten directly, as the stored 550 and 650 below
                // show.
                Assert.Equal("Amount updated successfully", page.Text("LblGudMsg"));
            }
            Assert.Equal(550m, Amount(revenue, ikeja));
            Assert.Equal(650m, Amount(revenue, epe));

            // Approve marks the setup approved in the database, so the next part works on an
            // approved setup.
            Approve(revenue);
            var surulere = NewLocation(revenue, "Surulere", true);
            using (var site = SignedIn())
            {
                // btnnewloc is pressed first, and Surulere's amount box is found on the page it
                // returns.
                var page = site.Post(OpenModify(site, revenue), "btnnewloc");
                page = site.Post(page, "Btnsavenew", new Dictionary<string, string> { [Field(page, "Surulere", "txtAmount")] = "800" });
                Assert.Equal("New location amounts saved successfully and are awaiting approval", page.Text("LblGudMsg"));
            }
            Assert.Equal(800m, Amount(revenue, surulere));
            // The added amount is saved unapproved even though the rest of the setup is approved.
            Assert.Equal(false, TestDb.Scalar("SELECT IsApproved FROM RevenueLocationSetupDetails WHERE RevenueID = @r AND LocationID = @l", ("@r", revenue.Id), ("@l", surulere)));
        }

        [Fact]
        public void ApprovedAmountsAreChangedOnlyOnceTheChangeIsApproved()
        {
            var revenue = NewRevenue();
            var ikeja = NewLocation(revenue, "Ikeja", true);
            var epe = NewLocation(revenue, "Epe", true);
            // revdesp is the setup's RevdespID, the value ~/ApproveRateModification shows in
            // HiddenRevdespID.
            var revdesp = NewSetup(revenue, revenue.LargeId, (ikeja, 500m), (epe, 600m));
            Approve(revenue);
            using (var site = SignedIn())
            {
                var page = OpenModify(site, revenue);
                // Only Ikeja changes, from 500 to 520; Epe is posted with its stored 600.
                page = site.Post(page, "BtnSave", new Dictionary<string, string> { [Field(page, "Ikeja", "txtAmount")] = "520", [Field(page, "Epe", "txtAmount")] = "600" });
                Assert.Equal("Rate modification sent for approval", page.Text("LblGudMsg"));
                // The live amount stays 500 while the change waits for approval.
                Assert.Equal(500m, Amount(revenue, ikeja));

                page = site.Get("ApproveRateModification");
                // The pending change is listed with its new amount.
                Assert.Contains("520.00", page.Html);
                page = site.Post(page, "Btnapprd", Check(page, "HiddenRevdespID", revdesp, "cbSelect"));
                Assert.Equal("Rate modification approved successfully", page.Text("LblGudMsg"));
            }
            // After approval Ikeja's amount is 520, and Epe keeps 600.
            Assert.Equal(520m, Amount(revenue, ikeja));
            Assert.Equal(600m, Amount(revenue, epe));
        }

        [Fact]
        public void ARateChangeIsDisapproved()
        {
            var revenue = NewRevenue();
            var ikeja = NewLocation(revenue, "Ikeja", true);
            var revdesp = NewSetup(revenue, revenue.LargeId, (ikeja, 500m));
            Approve(revenue);
            // Puts a pending change of 900 straight into RevRateSetupEditTemp by copying each
            // location row of the setup, instead of posting ~/RevenueModify.
            TestDb.Execute("INSERT INTO RevRateSetupEditTemp (RevLocID, RevCatTypeID, RevdespID, RevenueID, LocationID, Amount, MinID, InstitutionCode, Createdby) " +
                           "SELECT RevLocID, RevCatTypeID, RevdespID, RevenueID, LocationID, 900, MinID, InstitutionCode, 'admin' FROM RevenueLocationSetupDetails WHERE RevdespID = @d", ("@d", revdesp));
            using (var site = SignedIn())
            {
                var page = site.Get("ApproveRateModification");
                page = site.Post(page, "Btndisapprd", Check(page, "HiddenRevdespID", revdesp, "cbSelect", "Too high"));
                Assert.Equal("Rate modification disapproved successfully", page.Text("LblGudMsg"));
            }
            // The live amount stays 500, and no pending change of this setup is left live.
            Assert.Equal(500m, Amount(revenue, ikeja));
            Assert.Equal(0, Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM RevRateSetupEditTemp WHERE RevdespID = @d AND IsDeleted = 0", ("@d", revdesp))));
        }

        [Fact]
        public void AnUnchangedAmountIsNotSavedAgain()
        {
            var revenue = NewRevenue();
            var ikeja = NewLocation(revenue, "Ikeja", true);
            NewSetup(revenue, revenue.LargeId, (ikeja, 500m));
            using (var site = SignedIn())
            {
                // No field is changed before BtnSave, so the stored amount goes back as it was and
                // the save is refused.
                var page = site.Post(OpenModify(site, revenue), "BtnSave");
                Assert.Equal("The selected Revenue and it's combination has been previously setup.", page.Text("lblBadMessage"));
            }
        }

        [Fact]
        public void RateSetupsAreApprovedAndDisapproved()
        {
            var revenue = NewRevenue();
            var ikeja = NewLocation(revenue, "Ikeja", true);
            // Two setups of the same revenue and location, Large at 500 and Small at 200, both
            // unapproved.
            var large = NewSetup(revenue, revenue.LargeId, (ikeja, 500m));
            var small = NewSetup(revenue, revenue.SmallId, (ikeja, 200m));
            using (var site = SignedIn())
            {
                var page = site.Get("RevenueApp");
                // The refusals come first: nothing ticked, then a disapproval without a reason.
                // Neither result page is kept.
                Assert.Equal("Please make a valid selection.", site.Post(page, "Btnapprd").Text("lblBadMessage"));
                Assert.Equal("Please add a reason for disapproving respectively", site.Post(page, "Btndisapprd", Check(page, "HiddenRevdespID", small, "cbSelect")).Text("lblBadMessage"));

                // Large is approved from the list as first loaded; the list is reloaded before
                // Small is disapproved.
                Assert.Equal("Revenue setup approved successfully", site.Post(page, "Btnapprd", Check(page, "HiddenRevdespID", large, "cbSelect")).Text("LblGudMsg"));
                page = site.Get("RevenueApp");
                Assert.Equal("Revenue setup disapproved successfully", site.Post(page, "Btndisapprd", Check(page, "HiddenRevdespID", small, "cbSelect", "Wrong size")).Text("LblGudMsg"));
            }
            // Approval marks both the setup description and its location amounts approved, while
            // disapproval deletes the Small description softly.
            Assert.Equal(true, TestDb.Scalar("SELECT IsApproved FROM RevenueSetUpDescription WHERE RevdespID = @d", ("@d", large)));
            Assert.Equal(true, TestDb.Scalar("SELECT IsApproved FROM RevenueLocationSetupDetails WHERE RevdespID = @d", ("@d", large)));
            Assert.Equal(true, TestDb.Scalar("SELECT IsDeleted FROM RevenueSetUpDescription WHERE RevdespID = @d", ("@d", small)));
        }

        [Fact]
        public void ASetupWithoutLocationsIsRefused()
        {
            var revenue = NewRevenue();
            // No location amounts are passed at all, so the service gets an empty table.
            var result = Setup(revenue, revenue.LargeId);
            Assert.Equal(4, result.ErrId);
            Assert.Equal("There is no approved location to set an amount for", result.ErrMsg);
        }

        /// <summary>
        /// Each test opens its own client with the administrator's sign-in and disposes it through
        /// a using block.
        /// </summary>
        private static SiteClient SignedIn()
        {
            var site = new SiteClient();
            site.SignIn("admin", "Admin@123");
            return site;
        }

        /// <summary>
        /// Creates a revenue head in agency 1 with one category, Billboard, and two sub-categories,
        /// Large and Small. Each id is read back by a key unique to this test.
        /// </summary>
        private static Revenue NewRevenue()
        {
            // The "N" format gives 32 hex digits without hyphens. The first 8 make the name
            // unique, for example "Signage 3f2a9c1d", so the lookup by name finds only this row.
            var name = "Signage " + Guid.NewGuid().ToString("N").Substring(0, 8);
            TestDb.Execute("INSERT INTO RevenueName (RevenueCode, RevenueName, MinID) VALUES ('SG', @n, 1)", ("@n", name));
            var revenue = new Revenue { Id = Convert.ToInt32(TestDb.Scalar("SELECT RevenueID FROM RevenueName WHERE RevenueName = @n", ("@n", name))) };
            TestDb.Execute("INSERT INTO RevenueCategorySetup (CategoryName, RevenueID, MinID, InstitutionCode) VALUES ('Billboard', @r, 1, 1)", ("@r", revenue.Id));
            // RevenueID alone finds the category, because this new revenue has only the one.
            revenue.CategoryId = Convert.ToInt32(TestDb.Scalar("SELECT CategoryID FROM RevenueCategorySetup WHERE RevenueID = @r", ("@r", revenue.Id)));
            // Both sub-categories are inserted in one statement, and their ids are read back by
            // category and name.
            TestDb.Execute("INSERT INTO RevenueCategrpDetails (CategoryGrpName, CategoryID, RevenueID, MinID, InstitutionCode) VALUES ('Large', @c, @r, 1, 1), ('Small', @c, @r, 1, 1)",
                ("@c", revenue.CategoryId), ("@r", revenue.Id));
            revenue.LargeId = Convert.ToInt32(TestDb.Scalar("SELECT CategTypeID FROM RevenueCategrpDetails WHERE CategoryID = @c AND CategoryGrpName = 'Large'", ("@c", revenue.CategoryId)));
            revenue.SmallId = Convert.ToInt32(TestDb.Scalar("SELECT CategTypeID FROM RevenueCategrpDetails WHERE CategoryID = @c AND CategoryGrpName = 'Small'", ("@c", revenue.CategoryId)));
            return revenue;
        }

        private static int NewLocation(Revenue revenue, string name, bool approved)
        {
            // Inserted straight into the table with one approval needed. The RevenueName column
            // gets the fixed text 'Signage', not the revenue's unique name.
            TestDb.Execute("INSERT INTO RevenueLocation (LocationName, RevenueID, RevenueName, MinID, InstitutionCode, IsApproved, MaxApprovedCount, Createdby) " +
                           "VALUES (@n, @r, 'Signage', 1, 1, @a, 1, 'admin')", ("@n", name), ("@r", revenue.Id), ("@a", approved));
            return LocationId(revenue, name);
        }

        private static int LocationId(Revenue revenue, string name)
        {
            // Only live rows are searched, so a deleted location with the same name is not found.
            return Convert.ToInt32(TestDb.Scalar("SELECT LocationID FROM RevenueLocation WHERE RevenueID = @r AND LocationName = @n AND IsDeleted = 0", ("@r", revenue.Id), ("@n", name)));
        }

        /// <summary>An annual rate setup of the revenue's category and the sub-category, saved as ~/Revenuesetup saves it.</summary>
        private static int NewSetup(Revenue revenue, int categTypeId, params (int LocationId, decimal Amount)[] amounts)
        {
            // Fails the test unless the service reports ErrId 0.
            var result = Setup(revenue, categTypeId, amounts);
            Assert.Equal(0, result.ErrId);
            // The newest RevdespID for the sub-category belongs to this setup, because each test's
            // sub-categories are new.
            return Convert.ToInt32(TestDb.Scalar("SELECT MAX(RevdespID) FROM RevenueCatTypeSetupDetails WHERE CategTypeID = @t", ("@t", categTypeId)));
        }

        private static RevenueLocationSetupDetails Setup(Revenue revenue, int categTypeId, params (int LocationId, decimal Amount)[] amounts)
        {
            // The location amounts go in as a table of LocationId (int) and Amount (decimal), one
            // row per pair, and the table is empty when no pairs are passed.
            var table = new DataTable();
            table.Columns.Add("LocationId", typeof(int));
            table.Columns.Add("Amount", typeof(decimal));
            foreach (var (locationId, amount) in amounts)
            {
                table.Rows.Add(locationId, amount);
            }
            // FrequencyId 2 is the annual frequency the pages pick as DdlFreName 2, and the setup
            // needs one approval.
            var setup = new RevSetUpDescp { RevenueId = revenue.Id, FrequencyId = 2, CategoryId = revenue.CategoryId, CategoryName = "Billboard", MaxApprovedCount = 1, MinId = 1, InstitutionCode = 1, Createdby = "admin", CreatedById = 1 };
            // The label is Large only for LargeId; any other id is labelled Small.
            var categoryType = new RevCatTypeSetup { CategoryId = revenue.CategoryId, CategoryName = "Billboard", CategTypeId = categTypeId, CategoryType = categTypeId == revenue.LargeId ? "Large" : "Small", MinId = 1, InstitutionCode = 1, Createdby = "admin", CreatedById = 1, RevenueId = revenue.Id };
            // The service is called directly, without the page, and its result is returned
            // unchecked for tests that expect a refusal.
            return new RevLocSetUpDetailsServices().RevenueLocationSetupDetails_InsertBulk(setup, categoryType, table);
        }

        private static void Approve(Revenue revenue)
        {
            // Marks every setup description and every location amount of the revenue approved,
            // skipping the approval pages.
            TestDb.Execute("UPDATE RevenueSetUpDescription SET IsApproved = 1 WHERE RevenueID = @r", ("@r", revenue.Id));
            TestDb.Execute("UPDATE RevenueLocationSetupDetails SET IsApproved = 1 WHERE RevenueID = @r", ("@r", revenue.Id));
        }

        private static decimal Amount(Revenue revenue, int locationId)
        {
            // The unboxing cast needs a non-null decimal, so it throws when no live row exists for
            // the location.
            return (decimal)TestDb.Scalar("SELECT Amount FROM RevenueLocationSetupDetails WHERE RevenueID = @r AND LocationID = @l AND IsDeleted = 0", ("@r", revenue.Id), ("@l", locationId));
        }

        private static SitePage AddLocation(SiteClient site, SitePage page, string name)
        {
            // BtnSubPayment is pressed first; the name is typed on the page it returns and saved
            // with BtnSave.
            return site.Post(site.Post(page, "BtnSubPayment"), "BtnSave", new Dictionary<string, string> { ["txtLocName"] = name });
        }

        /// <summary>~/Revenuesetup with the revenue, its category, annual frequency and the sub-category chosen.</summary>
        private static SitePage OpenSetup(SiteClient site, Revenue revenue, int categTypeId)
        {
            // Three postbacks in order: the revenue, then frequency 2 and the category together,
            // then the sub-category.
            var page = site.Post(site.Get("Revenuesetup"), null, new Dictionary<string, string> { ["DdlRevName"] = revenue.Id.ToString() }, "DdlRevName");
            page = site.Post(page, null, new Dictionary<string, string> { ["DdlFreName"] = "2", ["DdlCatName"] = revenue.CategoryId.ToString() }, "DdlCatName");
            return site.Post(page, null, new Dictionary<string, string> { ["DdlCatType"] = categTypeId.ToString() }, "DdlCatType");
        }

        /// <summary>~/RevenueModify, reached from the existing setup on ~/Revenuesetup.</summary>
        private static SitePage OpenModify(SiteClient site, Revenue revenue)
        {
            // The same fixed edit-button name as in the setup test; the assertion confirms the
            // move to ~/RevenueModify.
            var page = site.Post(OpenSetup(site, revenue, revenue.LargeId), "RepeaterRevenueRateNew$ctl01$BtnEditRow");
            Assert.EndsWith("/RevenueModify", page.Url.AbsolutePath);
            return page;
        }

        /// <summary>The name of the first <paramref name="control"/> after the table cell that ends with <paramref name="cellText"/>.</summary>
        private static string Field(SitePage page, string cellText, string control)
        {
            // Matches the escaped cell text, optional whitespace and </td>, then lazily the first
            // name attribute that ends in $ plus the control, with Singleline letting . cross
            // lines. For cell Epe and control txtAmount, a row with name="R$ctl02$txtAmount" after
            // <td>Epe</td> gives that name. Any cell whose text ends with cellText matches, and
            // the first such cell wins.
            var name = Regex.Match(page.Html, Regex.Escape(cellText) + "\\s*</td>.*?name=\"([^\"]*\\$" + control + ")\"", RegexOptions.Singleline).Groups[1].Value;
            // An empty group means no match, which fails the test here rather than posting a field
            // with no name.
            Assert.NotEqual("", name);
            return name;
        }

        private static Dictionary<string, string> Check(SitePage page, string hiddenField, int value, string checkBox, string reason = null)
        {
            // Captures the name prefix, up to its last $, of a hidden field named after
            // hiddenField whose value attribute, later in the same tag, is exactly the id. For
            // name="R$ctl03$HiddenRevdespID" value="17" the prefix is R$ctl03$, and the checkbox
            // field becomes R$ctl03$cbSelect. The closing quote keeps 17 from matching 170.
            var row = Regex.Match(page.Html, "name=\"([^\"]*\\$)" + hiddenField + "\"[^>]*value=\"" + value + "\"").Groups[1].Value;
            Assert.NotEqual("", row);
            var fields = new Dictionary<string, string> { [row + checkBox] = "on" };
            if (reason != null)
            {
                // The reason uses the same row prefix, so it belongs to the ticked row.
                fields[row + "TxtReason"] = reason;
            }
            return fields;
        }

        private static ApprovalDetail Approver(int userId, int locationId)
        {
            // ModuleId 2 is used for every location approval here; ApprovalId carries the user
            // number that tells the two approvers apart.
            return new ApprovalDetail { ApprovalId = userId, ApprovalBy = "approver" + userId, RecordApproveId = locationId, ModuleId = 2, CreatedBy = "admin", CreatedById = 1 };
        }
    }
}
