/*
 * Tests for the revenue head, category, rate and mapping pages, driven through the running site as
 * the "admin" board user or as agency users made on the fly. RevenueData inserts the starting rows
 * straight into the database, because no page here creates them. Each test then checks what the
 * page shows, and afterwards what the database holds, through TestDb. One test calls
 * RevenueCategorySetupServices directly to check its rules without the site. The tests treat MinID
 * 1 as the board and MinID 2 as the "Ministry of Commerce" agency.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Revenue heads and categories: ~/RevenueRate, ~/CatTypeSetup, ~/RateCategry, ~/GlanceCatSubCat,
    /// ~/AgencyRevMapDetails, ~/AgencyRevMap and ~/AgencyCategoryMapping, through the running site.
    /// Revenue heads, rates and agency users come from RevenueData (no page of these modules makes them).
    /// </summary>
    public class RevenueHeadsTests
    {
        [Fact]
        public void RevenueRateShowsARevenueHeadsSetupsWithTheirAmountsAndDeletesOne()
        {
            // One revenue head with two rate setups: the kept one priced at two locations and the
            // deleted one at one.
            var revenue = RevenueData.NewRevenue("Signage " + RevenueData.Unique(), 1);
            var kept = RevenueData.NewRate(revenue, 1, "Billboard permit", "Billboards", "Up to 10 sqm", ("Ikeja", 50000m), ("Epe", 35000m));
            var deleted = RevenueData.NewRate(revenue, 1, "Poster permit", "Posters", null, ("Ikeja", 5000m));
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                // Choosing the revenue head in DdlRevName posts the page back with the list as
                // event target, which loads its setups.
                var page = site.Post(site.Get("RevenueRate"), null, new Dictionary<string, string> { ["DdlRevName"] = revenue.ToString() }, "DdlRevName");
                Assert.Contains("Billboard permit", page.Html);
                Assert.Contains("Ikeja: 50,000.00", page.Html);
                Assert.Contains("Epe: 35,000.00", page.Html);
                Assert.Contains("Poster permit", page.Html);

                // Fires the LnkDelete postback of the row after "Poster permit", i.e. that setup's
                // own delete link.
                page = site.Post(page, null, null, RevenueData.Target(page, "Poster permit", "LnkDelete"));
                Assert.Equal("Record deleted successfully", page.Text("LblGudMsg"));
                Assert.DoesNotContain("Poster permit", page.Html);
                Assert.Contains("Billboard permit", page.Html);
            }
            // Deletion is soft: the setup is flagged IsDeleted = 1.
            Assert.Equal(1, Convert.ToInt32(TestDb.Scalar("SELECT IsDeleted FROM RevenueSetUpDescription WHERE RevdespID = @Id", ("@Id", deleted))));
            // MIN(IsDeleted) = 1 proves every location row of the deleted setup is flagged, not
            // just one.
            Assert.Equal(1, Convert.ToInt32(TestDb.Scalar("SELECT MIN(IsDeleted) FROM RevenueLocationSetupDetails WHERE RevdespID = @Id", ("@Id", deleted))));
            // The other setup of the same head keeps IsDeleted = 0.
            Assert.Equal(0, Convert.ToInt32(TestDb.Scalar("SELECT IsDeleted FROM RevenueSetUpDescription WHERE RevdespID = @Id", ("@Id", kept))));
        }

        [Fact]
        public void RevenueRateSendsAddNewToTheSetupPageAndResetsItself()
        {
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("RevenueRate");
                Assert.Contains("-- Select Revenue Name --", page.Html);
                // Both buttons are posted from the same loaded page, so the second post does not
                // depend on the first.
                Assert.EndsWith("/Revenuesetup", site.Post(page, "BtnAddNew").Url.AbsolutePath);
                Assert.EndsWith("/RevenueRate", site.Post(page, "Btnreset").Url.AbsolutePath);
            }
        }

        [Fact]
        public void CatTypeSetupAddsACategoryAloneAndOneWithSubCategories()
        {
            var revenue = RevenueData.NewRevenue("Signage " + RevenueData.Unique(), 1);
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                // Selects the head and opens the add form; the first save makes a category without
                // sub-categories.
                var page = OpenAddForm(site, revenue);
                page = site.Post(page, "BtnSaveSingle", new Dictionary<string, string> { ["Txtcatname"] = "Small signs" });
                Assert.Equal("Category saved successfully", page.Text("LblGudMsg"));

                // Reopens the form, then ticks item_check as event target so the form switches to
                // entering sub-categories.
                page = site.Post(page, "BtnTrigger");
                page = site.Post(page, null, new Dictionary<string, string> { ["item_check"] = "on" }, "item_check");
                page = site.Post(page, "BtnAdd", new Dictionary<string, string> { ["Txtcatname"] = "Billboards", ["Txtcatgrp"] = "Up to 10 sqm" });
                // The second add sends only the sub-category; the category name carried over from
                // the posted page stays "Billboards".
                page = site.Post(page, "BtnAdd", new Dictionary<string, string> { ["Txtcatgrp"] = "Above 10 sqm" });
                page = site.Post(page, "BtnSavebulk");
                Assert.Equal("Category saved successfully with 2 sub-categories", page.Text("LblGudMsg"));
                Assert.Contains("<span class=\"subcategory\">Above 10 sqm</span>", page.Html);
            }
            // LEFT JOIN keeps a category with no sub-categories as one row with a null
            // sub-category.
            var rows = TestDb.Select("SELECT c.CategoryName, s.CategoryGrpName FROM RevenueCategorySetup c LEFT JOIN RevenueCategrpDetails s ON s.CategoryID = c.CategoryID WHERE c.RevenueID = @Id ORDER BY c.CategoryName, s.CategoryGrpName", ("@Id", revenue));
            // Ordered by name, so "Above" precedes "Up to"; the null sub-category of "Small signs"
            // renders as an empty string in Pairs.
            Assert.Equal(new[] { "Billboards/Above 10 sqm", "Billboards/Up to 10 sqm", "Small signs/" }, Pairs(rows));
        }

        [Fact]
        public void CatTypeSetupRefusesAnEmptyAndATakenCategoryName()
        {
            var revenue = RevenueData.NewRevenue("Signage " + RevenueData.Unique(), 1);
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = OpenAddForm(site, revenue);
                // A name of one space is refused, so the check trims before testing for empty.
                Assert.Equal("Please enter category name", site.Post(page, "BtnSaveSingle", new Dictionary<string, string> { ["Txtcatname"] = " " }).Text("Lblbusi"));

                page = site.Post(page, "BtnSaveSingle", new Dictionary<string, string> { ["Txtcatname"] = "Billboards" });
                page = site.Post(page, "BtnTrigger");
                // After reopening the form, saving the same name again is refused as a duplicate.
                page = site.Post(page, "BtnSaveSingle", new Dictionary<string, string> { ["Txtcatname"] = "Billboards" });
                Assert.Equal("Billboards as category name already exist", page.Text("LblMsg"));
            }
            // Only the first "Billboards" row exists after both attempts.
            Assert.Equal(1, Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM RevenueCategorySetup WHERE RevenueID = @Id", ("@Id", revenue))));
        }

        [Fact]
        public void CatTypeSetupRenamesASubCategoryEverywhereAndMarksItsApprovedAssessmentLinesToSendAgain()
        {
            var revenue = RevenueData.NewRevenue("Signage " + RevenueData.Unique(), 1);
            var category = RevenueData.NewCategory(revenue, 1, "Billboards", "Up to 10 sqm", "Above 10 sqm");
            // The ID of the "Above 10 sqm" sub-category, looked up by name within the new
            // category.
            var subCategory = Convert.ToInt32(TestDb.Scalar("SELECT CategTypeID FROM RevenueCategrpDetails WHERE CategoryID = @Id AND CategoryGrpName = 'Above 10 sqm'", ("@Id", category)));
            // An approved assessment line already marked as pushed online, which the rename must
            // reset.
            TestDb.Execute("INSERT INTO PayerAssessDetails (AgentUTIN, RevenueID, CategoryID, CategoryName, CategTypeID, CategoryType, Amount, MinID, InstitutionCode, IsApproved, IsPushedOnline) VALUES ('U1', @Rev, @Cat, 'Billboards', @Sub, 'Above 10 sqm', 100, 1, 1, 1, 1)",
                ("@Rev", revenue), ("@Cat", category), ("@Sub", subCategory));
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Post(site.Get("CatTypeSetup"), null, new Dictionary<string, string> { ["Ddlcatname"] = revenue.ToString() }, "Ddlcatname");
                // Fires the LnkEditSubCat link after that sub-category's span, which fills the
                // edit box with its current name.
                page = site.Post(page, null, null, RevenueData.Target(page, "<span class=\"subcategory\">Above 10 sqm", "LnkEditSubCat"));
                Assert.Equal("Above 10 sqm", page.Fields["Txtcatgrpedits"]);

                page = site.Post(page, "Btnedit", new Dictionary<string, string> { ["Txtcatgrpedits"] = "Above 10 square metres" });
                Assert.Equal("Record updated successfully", page.Text("LblGudMsg"));
                Assert.Contains("<span class=\"subcategory\">Above 10 square metres</span>", page.Html);
            }
            // The assessment line takes the new sub-category name and IsPushedOnline drops from 1
            // to 0.
            var line = TestDb.Select("SELECT CategoryType, IsPushedOnline FROM PayerAssessDetails WHERE CategTypeID = @Sub", ("@Sub", subCategory)).Rows[0];
            Assert.Equal("Above 10 square metres", line["CategoryType"]);
            Assert.Equal(0, Convert.ToInt32(line["IsPushedOnline"]));
        }

        [Fact]
        public void CatTypeSetupRenamesACategoryAndAddsSubCategoriesToIt()
        {
            var revenue = RevenueData.NewRevenue("Signage " + RevenueData.Unique(), 1);
            var category = RevenueData.NewCategory(revenue, 1, "Small signs");
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Post(site.Get("CatTypeSetup"), null, new Dictionary<string, string> { ["Ddlcatname"] = revenue.ToString() }, "Ddlcatname");
                // Links are found by the text before them: first the category's edit link, then,
                // after the rename, the add-sub-category link under the new name.
                page = site.Post(page, null, null, RevenueData.Target(page, "categoryname\">Small signs", "LnkEditCategory"));
                page = site.Post(page, "BtnUpdateCategory", new Dictionary<string, string> { ["Txtcatname"] = "Signs and posters" });
                Assert.Equal("Record updated successfully", page.Text("LblGudMsg"));

                page = site.Post(page, null, null, RevenueData.Target(page, "categoryname\">Signs and posters", "LnkAddSubCat"));
                page = site.Post(page, "BtnAdd", new Dictionary<string, string> { ["Txtcatgrp"] = "Digital screens" });
                page = site.Post(page, "BtnAdd", new Dictionary<string, string> { ["Txtcatgrp"] = "Wall drapes" });
                page = site.Post(page, "BtnSaveMoreSubCat");
                // The two added rows are saved together, as the message counts them.
                Assert.Equal("2 sub-categories added successfully", page.Text("LblGudMsg"));
            }
            // Both sub-categories hang under the renamed category, ordered by name.
            var rows = TestDb.Select("SELECT c.CategoryName, s.CategoryGrpName FROM RevenueCategorySetup c JOIN RevenueCategrpDetails s ON s.CategoryID = c.CategoryID WHERE c.CategoryID = @Id ORDER BY s.CategoryGrpName", ("@Id", category));
            Assert.Equal(new[] { "Signs and posters/Digital screens", "Signs and posters/Wall drapes" }, Pairs(rows));
        }

        [Fact]
        public void CategoryRenameToAnEmptyOrTakenNameFails()
        {
            var revenue = RevenueData.NewRevenue("Signage " + RevenueData.Unique(), 1);
            RevenueData.NewCategory(revenue, 1, "Billboards");
            var category = RevenueData.NewCategory(revenue, 1, "Posters");
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Post(site.Get("CatTypeSetup"), null, new Dictionary<string, string> { ["Ddlcatname"] = revenue.ToString() }, "Ddlcatname");
                page = site.Post(page, null, null, RevenueData.Target(page, "categoryname\">Posters", "LnkEditCategory"));
                // Both attempts are posted from the same edit page, so each starts from the
                // unchanged form; a taken name and an empty name give the same message.
                Assert.Equal("Attempt to update record fail, pls try again", site.Post(page, "BtnUpdateCategory", new Dictionary<string, string> { ["Txtcatname"] = "Billboards" }).Text("lblBadMessage"));
                Assert.Equal("Attempt to update record fail, pls try again", site.Post(page, "BtnUpdateCategory", new Dictionary<string, string> { ["Txtcatname"] = "" }).Text("lblBadMessage"));
            }
            // The category keeps its name after both failed renames.
            Assert.Equal("Posters", TestDb.Scalar("SELECT CategoryName FROM RevenueCategorySetup WHERE CategoryID = @Id", ("@Id", category)));
        }

        [Fact]
        public void CategoryCheckAndBulkInsertKeepTheirRules()
        {
            var revenue = RevenueData.NewRevenue("Signage " + RevenueData.Unique(), 1);
            var service = new RevenueCategorySetupServices();
            var setup = new RevenueCategorySetup { RevenueId = revenue, CategoryName = "Billboards", MinId = 1, InstitutionCode = 1, Createdby = "admin", CreatedbyId = 1 };
            // Status is false here because no category of this name exists yet; after the bulk
            // insert below the same check returns true.
            Assert.False(service.RevenueCategoryCheck(setup).Status);

            var none = new DataTable();
            none.Columns.Add("CategoryGrpName", typeof(string));
            // A table with the right column but no rows is refused before anything is written.
            Assert.Equal("Please add at least one sub-category", service.RevenueCategorySetup_BulkInsert(setup, none).ErrMsg);
            none.Rows.Add("Up to 10 sqm");
            Assert.True(service.RevenueCategorySetup_BulkInsert(setup, none).Status);

            // A new object without creator fields suffices for the check and the duplicate test.
            setup = new RevenueCategorySetup { RevenueId = revenue, CategoryName = "Billboards", MinId = 1, InstitutionCode = 1 };
            Assert.True(service.RevenueCategoryCheck(setup).Status);
            Assert.Equal("Billboards as category name already exist", service.RevenueCategorySetup_SingleInsert(setup).ErrMsg);
            // A revenue head of another agency takes no category from this one.
            Assert.Equal("Please select a revenue name", service.RevenueCategorySetup_SingleInsert(new RevenueCategorySetup { RevenueId = revenue, CategoryName = "Other", MinId = 2, InstitutionCode = 1 }).ErrMsg);
        }

        [Fact]
        public void RateCategryShowsAnAgencysOwnRatesAndTheBoardPicksAnAgencyOrAll()
        {
            var alias = "Stall levy " + RevenueData.Unique();
            // A rate of agency 2, priced at one location, which only agency 2 or a board view of
            // agency 2 should show.
            RevenueData.NewRate(RevenueData.NewRevenue("Market " + RevenueData.Unique(), 2), 2, alias, "Lock-up shops", "Corner shop", ("Oshodi", 12000m));
            using (var agency = new SiteClient())
            {
                agency.SignIn(RevenueData.AgencyUser(2), "Admin@123");
                var page = agency.Get("RateCategry");
                // The agency user gets no ministry list and sees its own rates at once.
                Assert.DoesNotContain("DdlHarministry", page.Html);
                Assert.Contains(alias, page.Html);
                Assert.Contains("Oshodi: 12,000.00", page.Html);
            }
            using (var board = new SiteClient())
            {
                board.SignIn("admin", "Admin@123");
                var page = board.Get("RateCategry");
                // The board's opening view does not include agency 2's rate until a ministry is
                // picked.
                Assert.DoesNotContain(alias, page.Html);
                var picked = board.Post(page, null, new Dictionary<string, string> { ["DdlHarministry"] = "2" }, "DdlHarministry");
                Assert.Contains(alias, picked.Html);
                Assert.Contains("Oshodi: 12,000.00", picked.Html);
                // Posted from the opening page, not from the picked one, so this view comes only
                // from the "all ministries" box.
                var all = board.Post(page, null, new Dictionary<string, string> { ["ChbAllMinis"] = "on" }, "ChbAllMinis");
                Assert.Contains("Ministry of Commerce", all.Html);
                Assert.Contains(alias, all.Html);
            }
        }

        [Fact]
        public void GlanceCatSubCatShowsCategoriesWithTheirSubCategories()
        {
            var revenue = RevenueData.NewRevenue("Market " + RevenueData.Unique(), 2);
            var category = "Lock-up shops " + RevenueData.Unique();
            RevenueData.NewCategory(revenue, 2, category, "Corner shop", "Kiosk");
            using (var agency = new SiteClient())
            {
                agency.SignIn(RevenueData.AgencyUser(2), "Admin@123");
                var page = agency.Get("GlanceCatSubCat");
                Assert.Contains(category, page.Html);
                // Whitespace is collapsed first so the pattern can require the category span, then
                // "Corner shop", then "Kiosk", in that order.
                Assert.Matches(Regex.Escape(category) + "</span>.*?Corner shop.*?Kiosk", Regex.Replace(page.Html, "\\s+", " "));
            }
            using (var board = new SiteClient())
            {
                board.SignIn("admin", "Admin@123");
                var page = board.Get("GlanceCatSubCat");
                // The board's opening view lacks agency 2's category; picking agency 2 or all
                // ministries shows it.
                Assert.DoesNotContain(category, page.Html);
                Assert.Matches(Regex.Escape(category) + "</span>.*?Kiosk", Regex.Replace(board.Post(page, null, new Dictionary<string, string> { ["DdlHarministry"] = "2" }, "DdlHarministry").Html, "\\s+", " "));
                Assert.Contains(category, board.Post(page, null, new Dictionary<string, string> { ["ChbAllMinis"] = "on" }, "ChbAllMinis").Html);
            }
        }

        [Fact]
        public void AgencyRevMapDetailsMapsTickedRevenuesToAnAgencysRevenue()
        {
            // The parent head belongs to ministry 1; the children belong to ministries 2 and 1, so
            // the map rows record differing child ministries.
            var parent = RevenueData.NewRevenue("Parent " + RevenueData.Unique(), 1);
            var firstName = "Child " + RevenueData.Unique();
            var first = RevenueData.NewRevenue(firstName, 2);
            var secondName = "Child " + RevenueData.Unique();
            RevenueData.NewRevenue(secondName, 1);
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("AgencyRevMapDetails");
                // Saving with nothing selected is refused with a message.
                Assert.Equal("Please ensure you've make all necessaries selection", site.Post(page, "BtnAddNew").Text("LblMsg"));

                page = site.Post(page, null, new Dictionary<string, string> { ["Ddlmda"] = "1" }, "Ddlmda");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlRevName"] = parent.ToString() }, "DdlRevName");
                var ticks = new Dictionary<string, string> { [RevenueData.CheckBox(page, firstName)] = "on", [RevenueData.CheckBox(page, secondName)] = "on" };
                // The first save returns to the same page; the second sends the same ticks from
                // the same pre-save page, and both revenues are already mapped.
                Assert.EndsWith("/AgencyRevMapDetails", site.Post(page, "BtnAddNew", ticks).Url.AbsolutePath);
                Assert.Equal("No new revenue to map: select revenues not mapped yet", site.Post(page, "BtnAddNew", ticks).Text("LblMsg"));
            }
            // Map rows are keyed by the parent head's ID; ordering by RevenueID puts the first
            // child first, as it was inserted earlier.
            var rows = TestDb.Select("SELECT ParentMinID, ChildMinID, RevenueID FROM RevParentChildMap WHERE RevParMapID = @Id ORDER BY RevenueID", ("@Id", parent));
            Assert.Equal(2, rows.Rows.Count);
            Assert.Equal(first, Convert.ToInt32(rows.Rows[0]["RevenueID"]));
            // The first child's ministry, 2, is recorded as the child ministry, and the parent's
            // ministry, 1, as the parent ministry.
            Assert.Equal(2, Convert.ToInt32(rows.Rows[0]["ChildMinID"]));
            Assert.Equal(1, Convert.ToInt32(rows.Rows[1]["ParentMinID"]));
        }

        [Fact]
        public void AgencyRevMapListsAParentAgencysMappedRevenuesAndWhatIsMappedToThem()
        {
            var parentName = "Parent " + RevenueData.Unique();
            var parent = RevenueData.NewRevenue(parentName, 2);
            var childName = "Child " + RevenueData.Unique();
            var child = RevenueData.NewRevenue(childName, 1);
            // A map row put in by hand: parent head of ministry 2, child head of ministry 1.
            TestDb.Execute("INSERT INTO RevParentChildMap (RevParMapID, ParentMinID, ChildMinID, RevenueID, RevenueCode, RevenueName, InstitutionCode) VALUES (@Parent, 2, 1, @Child, 'C1', @Name, 1)",
                ("@Parent", parent), ("@Child", child), ("@Name", childName));
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("AgencyRevMap");
                Assert.Contains("Ministry of Commerce", page.Html);
                // The page method is called with ministry 2 and must return its parent heads,
                // including this one.
                Assert.Contains(parentName, site.CallPageMethod("Tiers/MapRevenueWithAgencyNewPage.aspx", "BindParentMapRevenue", "{\"selectedValue\": 2}"));

                // Both lists are sent in one post with DdlRevName as event target, so its handler
                // sees ministry 2 already chosen.
                page = site.Post(page, null, new Dictionary<string, string> { ["Ddlmda"] = "2", ["DdlRevName"] = parent.ToString() }, "DdlRevName");
                Assert.Contains(childName, page.Html);
                // The child's ministry, 1, is shown by its name.
                Assert.Contains("Board of Internal Revenue", page.Html);
                Assert.EndsWith("/AgencyRevMapDetails", site.Post(page, "BtnAddNew").Url.AbsolutePath);
            }
        }

        [Fact]
        public void AgencyCategoryMappingMapsTickedBusinessTypesToAnAgencyOnce()
        {
            var typeName = "Bakery " + RevenueData.Unique();
            // The class ID comes back from the same batch through LAST_INSERT_ID.
            var classId = Convert.ToInt32(TestDb.Scalar("INSERT INTO BusinessClass (BusinessClassName, InstitutionCode) VALUES (@Name, 1); SELECT LAST_INSERT_ID()", ("@Name", "Food " + RevenueData.Unique())));
            TestDb.Execute("INSERT INTO BusinessType (BusinessTypeName, BusinessClassId, InstitutionCode) VALUES (@Name, @Class, 1), ('Brewery', @Class, 1)", ("@Name", typeName), ("@Class", classId));
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("AgencyCategoryMapping");
                Assert.Equal("Please ensure you've make all necessaries selection", site.Post(page, "BtnAddNew").Text("LblMsg"));

                page = site.Post(page, null, new Dictionary<string, string> { ["Ddlmda"] = "2" }, "Ddlmda");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlCatName"] = classId.ToString() }, "DdlCatName");
                // The first two repeater rows, ctl00 and ctl01, are taken to be the class's two
                // business types.
                var ticks = new Dictionary<string, string> { ["VwRevenueListRepeater$ctl00$chkRow"] = "on", ["VwRevenueListRepeater$ctl01$chkRow"] = "on" };
                Assert.Equal("2 business type(s) mapped successfully", site.Post(page, "BtnAddNew", ticks).Text("LblGudMsg"));
                // Sending the same ticks from the same page again maps nothing new.
                Assert.Equal("No new business type to map: select business types not mapped to this agency yet", site.Post(page, "BtnAddNew", ticks).Text("lblBadMessage"));
            }
            // Exactly two map rows, so the second attempt added none.
            Assert.Equal(2, Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM CategoryDetailsMap WHERE BusinessClassId = @Class AND MinID = 2", ("@Class", classId))));
            // The map row stores the agency's name in upper case.
            Assert.Equal("MINISTRY OF COMMERCE", TestDb.Scalar("SELECT MinName FROM CategoryDetailsMap WHERE BusinessTypeName = @Name", ("@Name", typeName)));
        }

        /// <summary>
        /// Picks the head in Ddlcatname, then presses BtnTrigger to show the add form.
        /// </summary>
        private static SitePage OpenAddForm(SiteClient site, int revenue)
        {
            var page = site.Post(site.Get("CatTypeSetup"), null, new Dictionary<string, string> { ["Ddlcatname"] = revenue.ToString() }, "Ddlcatname");
            return site.Post(page, "BtnTrigger");
        }

        private static string[] Pairs(DataTable rows)
        {
            var pairs = new List<string>();
            foreach (DataRow row in rows.Rows)
            {
                // A DBNull column concatenates as an empty string, giving e.g. "Small signs/".
                pairs.Add(row[0] + "/" + row[1]);
            }
            return pairs.ToArray();
        }
    }

    /// <summary>The revenue heads, categories, rates and agency users the revenue pages' tests start from.</summary>
    internal static class RevenueData
    {
        public static string Unique()
        {
            // Eight hex characters of a new GUID, enough to keep names and codes of separate runs
            // apart.
            return Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        public static int NewRevenue(string name, int minId)
        {
            // Insert and LAST_INSERT_ID run in one command, so the ID returned is this row's.
            return Convert.ToInt32(TestDb.Scalar("INSERT INTO RevenueName (RevenueCode, RevenueName, MinID) VALUES (@Code, @Name, @MinID); SELECT LAST_INSERT_ID()",
                ("@Code", "R" + Unique()), ("@Name", name), ("@MinID", minId)));
        }

        /// <summary>A category of the revenue head with its sub-categories; returns its CategoryID.</summary>
        public static int NewCategory(int revenueId, int minId, string name, params string[] subCategories)
        {
            // The category row is created under institution 1, and each sub-category is then
            // inserted under the returned CategoryID.
            var id = Convert.ToInt32(TestDb.Scalar("INSERT INTO RevenueCategorySetup (CategoryName, RevenueID, MinID, InstitutionCode, Createdby) VALUES (@Name, @Rev, @MinID, 1, 'test'); SELECT LAST_INSERT_ID()",
                ("@Name", name), ("@Rev", revenueId), ("@MinID", minId)));
            foreach (var sub in subCategories)
            {
                TestDb.Execute("INSERT INTO RevenueCategrpDetails (CategoryGrpName, CategoryID, RevenueID, MinID, InstitutionCode) VALUES (@Name, @Cat, @Rev, @MinID, 1)",
                    ("@Name", sub), ("@Cat", id), ("@Rev", revenueId), ("@MinID", minId));
            }
            return id;
        }

        /// <summary>
        /// An approved annual rate setup of the revenue head (as ~/Revenuesetup makes it) for a category and
        /// sub-category, with its amount at each location; returns its RevdespID.
        /// </summary>
        public static int NewRate(int revenueId, int minId, string alias, string category, string subCategory, params (string Location, decimal Amount)[] amounts)
        {
            // With a null sub-category the category is made without one.
            var categoryId = NewCategory(revenueId, minId, category, subCategory == null ? new string[0] : new[] { subCategory });
            // MAX returns the sub-category just made, or NULL when there is none, and NULL is then
            // what the rate rows store.
            var subCategoryId = TestDb.Scalar("SELECT MAX(CategTypeID) FROM RevenueCategrpDetails WHERE CategoryID = @Cat", ("@Cat", categoryId));
            // IsApproved is 1, so the setup shows on the rate pages without an approval step.
            var revdespId = Convert.ToInt32(TestDb.Scalar("INSERT INTO RevenueSetUpDescription (RevenueID, Alias, FrequencyID, MinID, InstitutionCode, ModuleID, IsApproved, Createdby) VALUES (@Rev, @Alias, 2, @MinID, 1, 2, 1, 'test'); SELECT LAST_INSERT_ID()",
                ("@Rev", revenueId), ("@Alias", alias), ("@MinID", minId)));
            var revCatTypeId = Convert.ToInt32(TestDb.Scalar("INSERT INTO RevenueCatTypeSetupDetails (RevdespID, RevenueID, CategoryID, CategoryName, CategTypeID, CategoryType, MinID, InstitutionCode) VALUES (@Desp, @Rev, @Cat, @CatName, @Sub, @SubName, @MinID, 1); SELECT LAST_INSERT_ID()",
                ("@Desp", revdespId), ("@Rev", revenueId), ("@Cat", categoryId), ("@CatName", category), ("@Sub", subCategoryId), ("@SubName", subCategory), ("@MinID", minId)));
            // Each amount makes its own location row, so the same location name passed twice
            // yields two locations.
            foreach (var (location, amount) in amounts)
            {
                var locationId = Convert.ToInt32(TestDb.Scalar("INSERT INTO RevenueLocation (LocationName, RevenueID, MinID, InstitutionCode, IsApproved, Createdby) VALUES (@Name, @Rev, @MinID, 1, 1, 'test'); SELECT LAST_INSERT_ID()",
                    ("@Name", location), ("@Rev", revenueId), ("@MinID", minId)));
                TestDb.Execute("INSERT INTO RevenueLocationSetupDetails (RevdespID, RevCatTypeID, RevenueID, CategoryID, CategTypeID, LocationID, Amount, MinID, InstitutionCode, IsApproved) VALUES (@Desp, @Type, @Rev, @Cat, @Sub, @Loc, @Amount, @MinID, 1, 1)",
                    ("@Desp", revdespId), ("@Type", revCatTypeId), ("@Rev", revenueId), ("@Cat", categoryId), ("@Sub", subCategoryId), ("@Loc", locationId), ("@Amount", amount), ("@MinID", minId));
            }
            return revdespId;
        }

        /// <summary>A signed-up user of the agency (not the board), with the administrator's password; returns the user name.</summary>
        public static string AgencyUser(int minId)
        {
            var name = "officer" + Unique();
            // Copies the admin's stored password and VCode, which is why "Admin@123" signs this
            // user in; with no "admin" row or no such ministry, nothing is inserted yet the name
            // is still returned.
            TestDb.Execute(@"INSERT INTO UsersInformation (UserName, Password, VCode, FirstName, LastName, Email, MinID, MinName, StateName, InstitutionCode,
                    UserLevelID, ActivationCode, IsEnabled, IsAccountActivated, AccountActivatedDate, EnabledDate, MaxAppConstant, IsApproved, MaxApprovedCount, ApprovalCount, CreatedBy, CreatedByID)
                SELECT @Name, u.Password, u.VCode, 'Agency', 'Officer', 'officer@localhost', m.MinID, m.MinName, u.StateName, 1,
                    4, UUID(), 1, 1, NOW(), NOW(), 1, 1, 1, 1, 'admin', 1
                FROM UsersInformation u JOIN Ministry m ON m.MinID = @MinID WHERE u.UserName = 'admin'", ("@Name", name), ("@MinID", minId));
            return name;
        }

        /// <summary>The event target of the link (by its ID) that follows the text in the page, as its __doPostBack names it.</summary>
        public static string Target(SitePage page, string text, string linkId)
        {
            // Singleline lets ".*?" cross lines, and laziness picks the first matching link after
            // the text; the captured name must end in "$" plus the link ID.
            var link = Regex.Match(page.Html, Regex.Escape(text) + ".*?__doPostBack\\(&#39;([^&]*\\$" + linkId + ")&#39;", RegexOptions.Singleline);
            Assert.True(link.Success, "No " + linkId + " after " + text);
            // Decodes HTML entities left in the captured name before it is posted as an event
            // target.
            return WebUtility.HtmlDecode(link.Groups[1].Value);
        }

        /// <summary>The name of the check box (chkRow) of the repeater row that shows the text.</summary>
        public static string CheckBox(SitePage page, string text)
        {
            // The tempered "(?:(?!chkRow).)*?" stops the match crossing another check box, so the
            // name found is the nearest box before the text; the text must be followed directly by
            // "<".
            var box = Regex.Match(page.Html, "name=\"([^\"]*\\$chkRow)\"(?:(?!chkRow).)*?>" + Regex.Escape(text) + "<", RegexOptions.Singleline);
            Assert.True(box.Success, "No row for " + text);
            return box.Groups[1].Value;
        }
    }
}
