/*
 * Checks the rate listing pages end to end against a shared database. Each test creates fresh
 * revenue heads and rates through RevenueData, and sometimes payer setups through NewPayerSetup.
 * It then signs in with SiteClient, either as an agency user of MinID 2 or as the board admin, and
 * inspects the returned HTML. Agency users see their own agency's rows straight away. The board
 * sees this agency's rows only after posting back DdlHarministry or ChbAllMinis on the page it
 * first fetched. Generated names carry a RevenueData.Unique suffix so that presence and absence
 * checks match only this test's rows.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// The rate views: ~/LocalRate, ~/Rates, ~/DetailsOfRates, ~/ViewRevenueRate, ~/RevenueInUsed and ~/PayerRates,
    /// through the running site. Rates, locations and payer setups are put in as the setup pages make them
    /// (RevenueData in RevenueHeadsTests.cs).
    /// </summary>
    public class RateViewsTests
    {
        [Fact]
        public void LocalRateListsAnAgencysLocationsAndTheBoardPicksAnAgencyOrAll()
        {
            var location = "Oshodi " + RevenueData.Unique();
            // The location name carries the unique suffix, so it is the marker looked for on every
            // later page; the rate is created under agency 2 at 12000.
            RevenueData.NewRate(RevenueData.NewRevenue("Market " + RevenueData.Unique(), 2), 2, "Stall levy", "Shops", null, (location, 12000m));
            using (var agency = new SiteClient())
            {
                agency.SignIn(RevenueData.AgencyUser(2), "Admin@123");
                Assert.Contains(location, agency.Get("LocalRate").Html);
            }
            using (var board = new SiteClient())
            {
                board.SignIn("admin", "Admin@123");
                var page = board.Get("LocalRate");
                // Before any choice, the board's page must not show a location that belongs to
                // agency 2.
                Assert.DoesNotContain(location, page.Html);
                // Choosing agency 1 still hides agency 2's location; only choosing 2 below brings
                // it in.
                Assert.DoesNotContain(location, board.Post(page, null, new Dictionary<string, string> { ["DdlHarministry"] = "1" }, "DdlHarministry").Html);
                Assert.Contains(location, board.Post(page, null, new Dictionary<string, string> { ["DdlHarministry"] = "2" }, "DdlHarministry").Html);
                // With all agencies shown, each row puts the agency name in one span and the
                // location in the next; \s* allows markup whitespace, and Regex.Escape keeps the
                // generated name literal.
                Assert.Matches("Ministry of Commerce</span>\\s*<span>" + Regex.Escape(location), board.Post(page, null, new Dictionary<string, string> { ["ChbAllMinis"] = "on" }, "ChbAllMinis").Html);
            }
        }

        [Fact]
        public void RatesListsTheAgenciesWithRatesAndDetailsShowsTheChosenAgencysRates()
        {
            var alias = "Stall levy " + RevenueData.Unique();
            var revenue = "Market " + RevenueData.Unique();
            RevenueData.NewRate(RevenueData.NewRevenue(revenue, 2), 2, alias, "Shops", "Corner shop", ("Oshodi", 12000m), ("Mile 12", 9000m));
            // Expected count is the distinct RevdespID values for agency 2 that are not deleted,
            // so it includes rates left by other tests as well as the new one.
            var rates = Convert.ToInt32(TestDb.Scalar("SELECT COUNT(DISTINCT RevdespID) FROM VwRevCatTypeLocComp WHERE MinID = 2 AND IsDeleted = 0"));
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("Rates");
                // The list opens on the second tax year from the newest.
                var year = DateTime.Now.Year - 1;
                // The year goes into both the value and the text of the option, so with a clock
                // year of Y the option Y-1 must be the selected one.
                Assert.Contains("<option selected=\"selected\" value=\"" + year + "\">" + year + "</option>", page.Html);
                // Whitespace is collapsed to single spaces so the lazy .*? can span what were line
                // breaks, since . does not match a newline by default.
                Assert.Matches("Ministry of Commerce</span>.*?<span>" + rates + " rates</span>", Regex.Replace(page.Html, "\\s+", " "));

                // Posting the row's LnkDetails target for the agency opens DetailsOfRates for that
                // agency.
                var details = site.Post(page, null, null, RevenueData.Target(page, "Ministry of Commerce", "LnkDetails"));
                Assert.EndsWith("/DetailsOfRates", details.Url.AbsolutePath);
                Assert.Equal("Ministry of Commerce", details.Text("lblMinName"));
                Assert.Contains(alias, details.Html);
                // Amounts appear with thousands separators and two decimals: 12000m renders as
                // 12,000.00 after the location name.
                Assert.Contains("Oshodi: 12,000.00", details.Html);
                Assert.Contains("Mile 12: 9,000.00", details.Html);

                // The user stays in the board: its own revenue heads come back on reload.
                var own = site.Post(site.Get("ViewRevenueRate"), "BtnReload");
                // Reloading ViewRevenueRate after viewing agency 2's details shows the board's own
                // list, so agency 2's new head must be absent.
                Assert.DoesNotContain(revenue, own.Html);
                // Each listed head carries class="revenue", so the match count must equal the
                // undeleted RevenueName rows of MinID 1.
                Assert.Equal(Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM RevenueName WHERE MinID = 1 AND IsDeleted = 0")), Regex.Matches(own.Html, "class=\"revenue\"").Count);
            }
        }

        [Fact]
        public void DetailsOfRatesWithoutAChoiceShowsTheUsersOwnAgency()
        {
            var alias = "Stall levy " + RevenueData.Unique();
            RevenueData.NewRate(RevenueData.NewRevenue("Market " + RevenueData.Unique(), 2), 2, alias, "Shops", null, ("Oshodi", 7500m));
            using (var agency = new SiteClient())
            {
                agency.SignIn(RevenueData.AgencyUser(2), "Admin@123");
                // Opening DetailsOfRates with nothing chosen falls back to the signed-in user's
                // agency, MinID 2.
                var page = agency.Get("DetailsOfRates");
                Assert.Equal("Ministry of Commerce", page.Text("lblMinName"));
                Assert.Contains(alias, page.Html);
            }
        }

        [Fact]
        public void ViewRevenueRateListsRevenueHeadsPerAgencyOrAll()
        {
            var name = "Market " + RevenueData.Unique();
            RevenueData.NewRevenue(name, 2);
            using (var agency = new SiteClient())
            {
                agency.SignIn(RevenueData.AgencyUser(2), "Admin@123");
                Assert.Contains(name, agency.Get("ViewRevenueRate").Html);
            }
            using (var board = new SiteClient())
            {
                board.SignIn("admin", "Admin@123");
                var page = board.Get("ViewRevenueRate");
                Assert.DoesNotContain(name, page.Html);
                Assert.Contains(name, board.Post(page, null, new Dictionary<string, string> { ["DdlHarministry"] = "2" }, "DdlHarministry").Html);
                // In the all-agencies view the agency span is followed by one span of any text and
                // then the revenue name.
                Assert.Matches("Ministry of Commerce</span>\\s*<span>[^<]*</span>\\s*<span>" + Regex.Escape(name), board.Post(page, null, new Dictionary<string, string> { ["ChbAllMinis"] = "on" }, "ChbAllMinis").Html);
                // BtnReload drops the chosen agency, so agency 2's head disappears again.
                Assert.DoesNotContain(name, board.Post(page, "BtnReload").Html);
            }
        }

        [Fact]
        public void RevenueInUsedListsTheRevenueHeadsPayersAreSetUpOn()
        {
            var usedName = "Market " + RevenueData.Unique();
            var used = RevenueData.NewRevenue(usedName, 2);
            var unusedName = "Market " + RevenueData.Unique();
            // This second head gets no rate and no payer, so the page must leave it out.
            RevenueData.NewRevenue(unusedName, 2);
            var rate = RevenueData.NewRate(used, 2, "Stall levy", "Shops", null, ("Oshodi", 12000m));
            NewPayerSetup(rate, "Ade Stores", 1);
            NewPayerSetup(rate, "Bisi Foods", 2);
            using (var agency = new SiteClient())
            {
                agency.SignIn(RevenueData.AgencyUser(2), "Admin@123");
                var page = Regex.Replace(agency.Get("RevenueInUsed").Html, "\\s+", " ");
                // Two setups with two distinct generated payer ids give 2 payers and 2 setups;
                // their quantities of 1 and 2 do not affect these counts.
                Assert.Matches(Regex.Escape(usedName) + "</span> <span>2 payers</span> <span>2 setups</span>", page);
                Assert.DoesNotContain(unusedName, page);
            }
            using (var board = new SiteClient())
            {
                board.SignIn("admin", "Admin@123");
                var page = board.Get("RevenueInUsed");
                Assert.DoesNotContain(usedName, page.Html);
                Assert.Contains(usedName, board.Post(page, null, new Dictionary<string, string> { ["DdlHarministry"] = "2" }, "DdlHarministry").Html);
                Assert.Contains(usedName, board.Post(page, null, new Dictionary<string, string> { ["ChbAllMinis"] = "on" }, "ChbAllMinis").Html);
            }
        }

        [Fact]
        public void PayerRatesShowsTheRatesOfTheChosenPayer()
        {
            var rate = RevenueData.NewRate(RevenueData.NewRevenue("Market " + RevenueData.Unique(), 2), 2, "Stall levy " + RevenueData.Unique(), "Shops", "Corner shop", ("Oshodi", 12000m));
            var ade = NewPayerSetup(rate, "Ade " + RevenueData.Unique(), 2);
            var bisi = NewPayerSetup(rate, "Bisi " + RevenueData.Unique(), 1);
            using (var agency = new SiteClient())
            {
                agency.SignIn(RevenueData.AgencyUser(2), "Admin@123");
                var page = agency.Get("PayerRates");
                Assert.Contains(ade.Name, page.Html);
                var rates = agency.Post(page, null, new Dictionary<string, string> { ["DdlPayerName"] = ade.Id.ToString() }, "DdlPayerName");
                // Quantity 2 on a 12000 rate is shown as quantity times amount with the stored
                // Total: 2 x 12,000.00 = 24,000.00.
                Assert.Contains("2 x 12,000.00 = 24,000.00", rates.Html);
                // Only the chosen payer's rows are shown, so the other payer's name must not open
                // a span.
                Assert.DoesNotContain("<span>" + bisi.Name, rates.Html);
                // Choosing value 0 in DdlPayerName leaves no row with class="payerrate".
                Assert.Equal(0, Regex.Matches(agency.Post(rates, null, new Dictionary<string, string> { ["DdlPayerName"] = "0" }, "DdlPayerName").Html, "class=\"payerrate\"").Count);
            }
            using (var board = new SiteClient())
            {
                board.SignIn("admin", "Admin@123");
                // The board must pick agency 2 first before that agency's payers fill
                // DdlPayerName.
                var page = board.Post(board.Get("PayerRates"), null, new Dictionary<string, string> { ["DdlHarministry"] = "2" }, "DdlHarministry");
                Assert.Contains(bisi.Name, page.Html);
                var rates = board.Post(page, null, new Dictionary<string, string> { ["DdlPayerName"] = bisi.Id.ToString() }, "DdlPayerName");
                Assert.Contains("1 x 12,000.00 = 12,000.00", rates.Html);
                // The fifth NewRate argument given when the rate was created appears on the
                // payer's rate row.
                Assert.Contains("Corner shop", rates.Html);
            }
        }

        /// <summary>A payer set up (as ~/PayerCreate does) with the rate at its first location; returns the payer.</summary>
        private static (long Id, string Name) NewPayerSetup(int revdespId, string payerName, int quantity)
        {
            // Math.Abs yields an int, and adding 1000L widens the sum to long, so the id is 1000
            // or more.
            var id = Math.Abs(Guid.NewGuid().GetHashCode()) + 1000L;
            // Copies a single row of the view for the rate and sets Total to Amount times
            // @Quantity, the UTIN to 'U' plus the id, and fixed tax year, institution and approval
            // values.
            TestDb.Execute(@"INSERT INTO RevenuePayerSetup (AgentID, AgentUTIN, AgentName, RevenueID, RevenueName, Alias, RevdespID, CategoryID, CategoryName,
                    CategTypeID, CategoryType, LocationID, Location, RevLocID, Quantity, Amount, Total, TaxYearID, TaxYear, MinID, InstitutionCode, IsApproved)
                SELECT @Id, CONCAT('U', @Id), @Name, v.RevenueID, v.RevenueName, v.Alias, v.RevdespID, v.CategoryID, v.CategoryName,
                    v.CategTypeID, v.CategoryType, v.LocationID, v.LocationName, v.RevLocID, @Quantity, v.Amount, v.Amount * @Quantity, 3, '2026', v.MinID, 1, 1
                FROM VwRevCatTypeLocComp v WHERE v.RevdespID = @Desp LIMIT 1", ("@Id", id), ("@Name", payerName), ("@Quantity", quantity), ("@Desp", revdespId));
            // The generated id is returned so tests can select this payer by value in
            // DdlPayerName.
            return (id, payerName);
        }
    }
}
