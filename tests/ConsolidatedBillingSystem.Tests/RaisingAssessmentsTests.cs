/*
 * Exercises the pages that raise assessments, end to end. Each test seeds its own rows through
 * TestDb, then drives the site with SiteClient postbacks and page-method calls while signed in as
 * admin. It then checks the page messages and reads back the AssessRepository header and
 * PayerAssessDetails items the site wrote. NewRate and NewPayer give every row a GUID- or
 * random-derived name so tests don't pick up each other's data. Listed and Picked do the browser
 * script's part: Listed parses page-method JSON and Picked fills the hidden fields. Within a test
 * the order is fixed: payer postback, then revenue picks, then one BtnSave per grid line, then
 * Btnbulk to store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Raising assessments, through the running site as the board's administrator (MinID 1): ~/RegisterAssessment,
    /// ~/AddendumAssessment, ~/ReAssessPayers, ~/FreshAssessment and ~/Upload. Each test makes its own payer (mapped to
    /// the board and registered with the registration stand-in) and its own revenue head with an approved rate.
    /// </summary>
    public class RaisingAssessmentsTests
    {
        /// <summary>
        /// Relative page paths that CallPageMethod posts to, unlike the route names passed to
        /// site.Get.
        /// </summary>
        private const string Addendum = "Tiers/RegisterAddendumAssessment.aspx";
        private const string ReAssess = "Tiers/ReAssessPayer.aspx";
        /// <summary>
        /// Computed once per test run and compared with TaxYear columns; Assessment looks up this
        /// year unless another is given.
        /// </summary>
        private static readonly string Year = DateTime.Now.Year.ToString();

        /// <summary>A revenue head of the board with a category, a type, a location and two approved amounts there.</summary>
        private sealed class Rate
        {
            public string Revenue;
            /// <summary>
            /// Every id comes from Insert. AnnualId and OneOffId are RevenueSetUpDescription rows
            /// for frequencies 2 and 1, and the two AmountIds are the RevenueLocationSetupDetails
            /// rows holding 2000 and 500.
            /// </summary>
            public int RevenueId, CategoryId, TypeId, LocationId, AnnualId, OneOffId, AnnualAmountId, OneOffAmountId;
        }

        /// <summary>
        /// MySQL's LAST_INSERT_ID is per connection, so it is appended to the insert and both run
        /// in one Scalar call, returning the new auto-increment id as an int.
        /// </summary>
        private static int Insert(string sql, params (string Name, object Value)[] values)
        {
            return Convert.ToInt32(TestDb.Scalar(sql + "; SELECT LAST_INSERT_ID()", values));
        }

        private static Rate NewRate(bool approved = true)
        {
            // Eight hex characters of a fresh GUID keep the revenue name unique, so page lists
            // filtered by revenue show only this test's rows.
            var r = new Rate { Revenue = "Signage Permit " + Guid.NewGuid().ToString("N").Substring(0, 8) };
            // MinID 1 places every seeded row under the board the admin account signs into.
            r.RevenueId = Insert("INSERT INTO RevenueName (RevenueCode, RevenueName, MinID) VALUES ('SIG', @n, 1)", ("@n", r.Revenue));
            r.CategoryId = Insert("INSERT INTO RevenueCategorySetup (CategoryName, RevenueID, MinID, InstitutionCode) VALUES ('Billboard', @r, 1, 1)", ("@r", r.RevenueId));
            r.TypeId = Insert("INSERT INTO RevenueCategrpDetails (CategoryGrpName, CategoryID, RevenueID, MinID, InstitutionCode) VALUES ('Large', @c, @r, 1, 1)",
                ("@c", r.CategoryId), ("@r", r.RevenueId));
            // The location is always approved; only the amount rows follow the approved argument.
            r.LocationId = Insert("INSERT INTO RevenueLocation (LocationName, RevenueID, RevenueName, MinID, InstitutionCode, IsApproved) VALUES ('Ikeja', @r, @n, 1, 1, 1)",
                ("@r", r.RevenueId), ("@n", r.Revenue));
            // Two rates per revenue: frequency 2 at 2000 and frequency 1 at 500, which the branch
            // at the end of the loop files as annual and one-off.
            foreach (var (frequency, amount) in new[] { (2, 2000m), (1, 500m) })
            {
                // For each frequency, a setup description is inserted first, then the
                // category-type detail pointing at it, then the amount at the location pointing at
                // both.
                var setup = Insert("INSERT INTO RevenueSetUpDescription (RevenueID, Alias, FrequencyID, MinID, InstitutionCode, IsApproved) VALUES (@r, 'Fee', @f, 1, 1, 1)",
                    ("@r", r.RevenueId), ("@f", frequency));
                var type = Insert("INSERT INTO RevenueCatTypeSetupDetails (RevdespID, RevenueID, CategoryID, CategoryName, CategTypeID, CategoryType, MinID, InstitutionCode) " +
                    "VALUES (@d, @r, @c, 'Billboard', @t, 'Large', 1, 1)", ("@d", setup), ("@r", r.RevenueId), ("@c", r.CategoryId), ("@t", r.TypeId));
                // Only this row takes the approved flag; with approved false, the test at the
                // Addendum refusal expects PopulateCategory to list nothing for the revenue.
                var amountId = Insert("INSERT INTO RevenueLocationSetupDetails (RevdespID, RevCatTypeID, RevenueID, CategoryID, CategTypeID, LocationID, Amount, MinID, InstitutionCode, IsApproved) " +
                    "VALUES (@d, @ct, @r, @c, @t, @l, @a, 1, 1, @ok)", ("@d", setup), ("@ct", type), ("@r", r.RevenueId), ("@c", r.CategoryId), ("@t", r.TypeId),
                    ("@l", r.LocationId), ("@a", amount), ("@ok", approved));
                if (frequency == 2) { r.AnnualId = setup; r.AnnualAmountId = amountId; } else { r.OneOffId = setup; r.OneOffAmountId = amountId; }
            }
            return r;
        }

        /// <summary>A payer the board has taken on (its mapping removed or not), registered with the registration service.</summary>
        private static (long Id, string Utin, string Name) NewPayer(bool mappingRemoved = false)
        {
            // Seeding from a GUID hash avoids two Random instances made in the same tick yielding
            // the same id. Next excludes its upper bound, so the id has nine or ten digits.
            var id = (long)new Random(Guid.NewGuid().GetHashCode()).Next(100000000, int.MaxValue);
            // For id 123456789 this gives UTIN "U123456789" and name "PAYER 123456789".
            var utin = "U" + id;
            var name = "PAYER " + id;
            // IsDeleted takes mappingRemoved; the ReAssess test seeds true and later expects
            // false.
            TestDb.Execute("INSERT INTO MappedPayer (AgentID, AgentUTIN, AgentName, PresentAddress, PhoneNO, Email, LgaID, MinID, InstitutionCode, MerchantCode, Mappedby, IsDeleted) " +
                "VALUES (@id, @u, @n, '1 Market Road', '08011112222', 'payer@localhost', 1, 1, 1, '2501', 'admin', @removed)",
                ("@id", id), ("@u", utin), ("@n", name), ("@removed", mappingRemoved));
            // The same UTIN and name go into the Registration table of the CMBS_Service database,
            // keyed by TaxAgentTIN.
            TestDb.Execute("INSERT INTO CMBS_Service.dbo.Registration (TaxAgentTIN, OrganizationName, Address1, City, Phone, Email, LgaID, MerchantCode, InstitutionCode) " +
                "VALUES (@u, @n, '1 Market Road', 'Ikeja', '08011112222', 'payer@localhost', 1, '2501', 1)", ("@u", utin), ("@n", name));
            return (id, utin, name);
        }

        /// <summary>
        /// Returns the payer's newest header for the year as a column-to-value map, or null when
        /// none exists; tests use null to prove nothing was stored.
        /// </summary>
        private static Dictionary<string, object> Assessment(long agentId, string taxYear = null)
        {
            // Descending AssReposID with Rows[0] picks the latest header if several exist.
            var rows = TestDb.Select("SELECT * FROM AssessRepository WHERE AgentID = @a AND TaxYear = @y ORDER BY AssReposID DESC", ("@a", agentId), ("@y", taxYear ?? Year));
            return rows.Rows.Count == 0 ? null : rows.Columns.Cast<System.Data.DataColumn>().ToDictionary(c => c.ColumnName, c => rows.Rows[0][c]);
        }

        /// <summary>
        /// Items come back in insertion order (PayerAssDetailID), so assertions compare sequences
        /// in the order the grid lines were saved. The direct casts throw if a column holds DBNull.
        /// </summary>
        private static List<(string Revenue, decimal Amount, decimal Unpaid, string Reference)> Items(object assReposId)
        {
            return TestDb.Select("SELECT RevenueName, Amount, UnpaidLiabilities, RevenueRefNo FROM PayerAssessDetails WHERE AssReposID = @id ORDER BY PayerAssDetailID", ("@id", assReposId))
                .Rows.Cast<System.Data.DataRow>()
                .Select(r => ((string)r[0], (decimal)r[1], (decimal)r[2], (string)r[3])).ToList();
        }

        /// <summary>The value of each item a page method returned (ListItem's Text and Value).</summary>
        private static Dictionary<string, string> Listed(string json)
        {
            // Needs Text immediately before Value, with no spaces and no escaped quotes.
            // {"Text":"Billboard","Value":"42"} becomes ["Billboard"]="42". No matches yield an
            // empty dictionary, and a repeated Text makes ToDictionary throw.
            return Regex.Matches(json, "\"Text\":\"([^\"]*)\",\"Value\":\"([^\"]*)\"").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
        }

        /// <summary>The hidden fields the page's script fills as the user picks revenue, category, type, location, frequency and amount.</summary>
        private static Dictionary<string, string> Picked(Rate r, string frequency, int setupId, int amountId, string amount, string quantity = "", string unpaid = "")
        {
            // HfAmtbyQuatity is amount times quantity, with a blank quantity counting as 1:
            // "2000.00" and "2" give "4000". unpaid fills txtAmount and stays blank when not
            // passed.
            return new Dictionary<string, string>
            {
                ["DdlRevName"] = r.RevenueId.ToString(), ["HfRevName"] = r.Revenue, ["HfRevNameValue"] = r.RevenueId.ToString(),
                ["Hfcatname"] = "Billboard", ["HfcatnameValue"] = r.CategoryId.ToString(),
                ["Hfcatgrpname"] = "Large", ["HfcatgrpnameValue"] = r.TypeId.ToString(),
                ["HfselectedDdlLocal"] = "Ikeja", ["HfselectedDdlLocalValue"] = r.LocationId.ToString(),
                ["HfDdlFreName"] = frequency, ["HfDdlFreNameValue"] = setupId.ToString(),
                ["HfDdlAmount"] = amount, ["HfDdlAmountValue"] = amountId.ToString(),
                ["TxtQty"] = quantity, ["HfAmtbyQuatity"] = (decimal.Parse(amount) * (quantity == "" ? 1 : int.Parse(quantity))).ToString("0"),
                ["txtAmount"] = unpaid
            };
        }

        /// <summary>
        /// Builds two grid lines, one for a revenue with a full rate and one for a bare revenue,
        /// with typed amounts, then stores them with Btnbulk and checks header, items and
        /// references.
        /// </summary>
        [Fact]
        public void RegisterAssessmentAssessesThePayerForTheRevenuesAndAmountsTyped()
        {
            var rate = NewRate();
            // A revenue with no category, type or location; its saved item is expected to carry
            // CategoryName "Not Applicable".
            var bare = Insert("INSERT INTO RevenueName (RevenueCode, RevenueName, MinID) VALUES ('HAW', @n, 1)", ("@n", "Hawking Permit " + Guid.NewGuid().ToString("N").Substring(0, 8)));
            var payer = NewPayer();
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("RegisterAssessment");
                // No button and a field name as the last argument posts the DdlPayer autopostback,
                // after which the page fills TxtUtin with the payer's UTIN.
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlPayer"] = payer.Id.ToString() }, "DdlPayer");
                Assert.Equal(payer.Utin, page.Fields["TxtUtin"]);
                // Picking the revenue makes the page select its category in catname.
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlRevName"] = rate.RevenueId.ToString() }, "DdlRevName");
                Assert.Equal(rate.CategoryId.ToString(), page.Fields["catname"]);
                // Each BtnSave adds a grid line. 1500 plus 250.50 gives 1750.50, which the page
                // shows with a thousands separator.
                page = site.Post(page, "BtnSave", new Dictionary<string, string> { ["txtAssdAmt"] = "1500" });
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlRevName"] = bare.ToString() }, "DdlRevName");
                page = site.Post(page, "BtnSave", new Dictionary<string, string> { ["txtAssdAmt"] = "250.50" });
                Assert.Equal("1,750.50", page.Text("lblTotalAssAmt"));

                // Only Btnbulk writes the grid to the database; the lines saved before it live on
                // the page alone.
                page = site.Post(page, "Btnbulk");
                Assert.Equal("Payer assessed successfully.", page.Text("LblGudMsg"));
            }

            var header = Assessment(payer.Id);
            Assert.Equal(1750.50m, header["Total"]);
            // A newly raised assessment starts unapproved.
            Assert.Equal(false, header["IsApproved"]);
            Assert.Equal(payer.Utin, header["AgentUTIN"]);
            // The header reference begins with "25" followed by the last two digits of the current
            // year.
            Assert.StartsWith("25" + Year.Substring(2), (string)header["AssReposRefNo"]);
            var items = Items(header["AssReposID"]);
            Assert.Equal(new[] { 1500m, 250.50m }, items.Select(i => i.Amount));
            Assert.All(items, i => Assert.Matches("^25[0-9]{5}$", i.Reference));
            Assert.Equal("Not Applicable", TestDb.Scalar("SELECT CategoryName FROM PayerAssessDetails WHERE AssReposID = @id AND RevenueID = @r", ("@id", header["AssReposID"]), ("@r", bare)));
        }

        [Fact]
        public void RegisterAssessmentRefusesAnEmptyAmountAndALineAlreadyInTheGrid()
        {
            var rate = NewRate();
            var payer = NewPayer();
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("RegisterAssessment");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlPayer"] = payer.Id.ToString() }, "DdlPayer");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlRevName"] = rate.RevenueId.ToString() }, "DdlRevName");
                // The result is only inspected and not kept, so the following posts continue from
                // the page as it stood before the refused save.
                Assert.Equal("Please ensure you've make all necessaries selection", site.Post(page, "BtnSave").Text("lblBadMessage"));

                page = site.Post(page, "BtnSave", new Dictionary<string, string> { ["txtAssdAmt"] = "1500" });
                // Saving the same revenue and amount twice is refused, and the total stays at the
                // single 1,500.00 line.
                page = site.Post(page, "BtnSave", new Dictionary<string, string> { ["txtAssdAmt"] = "1500" });
                Assert.Equal("Selected setup combination already been added to the gridview against this Payer, Please review your entries.", page.Text("lblBadMessage"));
                Assert.Equal("1,500.00", page.Text("lblTotalAssAmt"));
            }
            // Btnbulk is never posted, so no header exists for the payer.
            Assert.Null(Assessment(payer.Id));
        }

        [Fact]
        public void AddendumAssessmentAddsTheRatesPickedThroughItsPageMethods()
        {
            var rate = NewRate();
            var payer = NewPayer();
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("AddendumAssessment");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlPayer"] = payer.Id.ToString() }, "DdlPayer");

                // The lists the page's script fills, one pick after the other.
                Assert.Equal(rate.CategoryId.ToString(), Listed(site.CallPageMethod(Addendum, "PopulateCategory", $"{{\"revenueNameId\":{rate.RevenueId}}}"))["Billboard"]);
                // Each page method takes the ids picked so far as JSON and returns the next list,
                // mirroring the chain NewRate inserted.
                Assert.Equal(rate.TypeId.ToString(), Listed(site.CallPageMethod(Addendum, "PopulateSubCategory", $"{{\"categoryNameId\":{rate.CategoryId}}}"))["Large"]);
                Assert.Equal(rate.LocationId.ToString(), Listed(site.CallPageMethod(Addendum, "PopulateLocationName",
                    $"{{\"cRevenueId\":{rate.RevenueId},\"cCategoryId\":{rate.CategoryId},\"cCategoryTypeId\":{rate.TypeId}}}"))["Ikeja"]);
                var frequencies = Listed(site.CallPageMethod(Addendum, "PopulateFrequencyName",
                    $"{{\"cCategoryId\":{rate.CategoryId},\"cCategoryTypeId\":{rate.TypeId},\"cRevenueId\":{rate.RevenueId},\"cLocalId\":{rate.LocationId}}}"));
                // Both frequencies of the rate are offered, each with its RevenueSetUpDescription
                // id as value.
                Assert.Equal(new Dictionary<string, string> { ["One-Off"] = rate.OneOffId.ToString(), ["Annual"] = rate.AnnualId.ToString() }, frequencies);
                Assert.Equal(rate.AnnualAmountId.ToString(), Listed(site.CallPageMethod(Addendum, "PopulateAmountName",
                    $"{{\"cCategoryId\":{rate.CategoryId},\"cCategoryTypeId\":{rate.TypeId},\"cRevenueId\":{rate.RevenueId},\"cLocalId\":{rate.LocationId},\"cfreqcode\":{rate.AnnualId}}}"))["2000.00"]);
                // BtnSubPayment only shows amount times quantity, 2000 × 2 = 4000; its page is
                // discarded.
                Assert.Equal("4000.00", site.Post(page, "BtnSubPayment", Picked(rate, "Annual", rate.AnnualId, rate.AnnualAmountId, "2000.00", "2")).Text("LblAmtbyQuatity"));

                // Annual line with quantity 2 and 300 unpaid, then the one-off at 500. The grid
                // total of 4,500.00 leaves out the unpaid amount.
                page = site.Post(page, "BtnSave", Picked(rate, "Annual", rate.AnnualId, rate.AnnualAmountId, "2000.00", "2", "300"));
                page = site.Post(page, "BtnSave", Picked(rate, "One-Off", rate.OneOffId, rate.OneOffAmountId, "500.00"));
                Assert.Equal("4,500.00", page.Text("lblTotalAssAmt"));
                page = site.Post(page, "Btnbulk");
                Assert.Equal("Payer assessed successfully.", page.Text("LblGudMsg"));
            }

            var header = Assessment(payer.Id);
            // The header keeps them apart: TotalAmount 4500 plus UnpaidLiabilities 300 gives Total
            // 4800.
            Assert.Equal(4500m, header["TotalAmount"]);
            Assert.Equal(300m, header["UnpaidLiabilities"]);
            Assert.Equal(4800m, header["Total"]);
            Assert.Equal(1, header["SignatureSettings"]);
            // The unpaid amount stays on the annual item only; the one-off carries 0.
            Assert.Equal(new[] { (4000m, 300m), (500m, 0m) }, Items(header["AssReposID"]).Select(i => (i.Amount, i.Unpaid)));
        }

        [Fact]
        public void AddendumAssessmentNeedsEveryPickAndOffersOnlyApprovedAmounts()
        {
            var unapproved = NewRate(approved: false);
            var payer = NewPayer();
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("AddendumAssessment");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlPayer"] = payer.Id.ToString() }, "DdlPayer");
                Assert.Empty(Listed(site.CallPageMethod(Addendum, "PopulateCategory", $"{{\"revenueNameId\":{unapproved.RevenueId}}}")));

                // Blanking the type value simulates the user skipping the type pick, which BtnSave
                // refuses.
                var noType = Picked(unapproved, "Annual", unapproved.AnnualId, unapproved.AnnualAmountId, "2000.00");
                noType["HfcatgrpnameValue"] = "";
                Assert.Equal("Please ensure you've make all necessaries selection", site.Post(page, "BtnSave", noType).Text("lblBadMessage"));
            }
        }

        [Fact]
        public void ReAssessPayerSetsUpAndAssessesAReversedPayerWithTheReversedYearsAsLiabilities()
        {
            var rate = NewRate();
            var payer = NewPayer(mappingRemoved: true);
            var lastYear = (int.Parse(Year) - 1).ToString();
            // The INSERT ... SELECT takes TaxYearID from TaxYear, so no row is inserted if last
            // year is missing there. The row is approved, deleted and reversed, which is what the
            // page treats as the payer's reversed year.
            TestDb.Execute("INSERT INTO AssessRepository (AssReposRefNo, TaxYearID, TaxYear, AgentID, AgentUTIN, AgentName, MinID, InstitutionCode, MerchantCode, TotalAmount, Total, " +
                "IsApproved, IsDeleted, ReversalRequest, IsReversed, Createdby) SELECT 'R1', TaxYearID, @y, @a, @u, @n, 1, 1, '2501', 2000, 2000, 1, 1, 1, 1, 'admin' FROM TaxYear WHERE Year = @y",
                ("@y", lastYear), ("@a", payer.Id), ("@u", payer.Utin), ("@n", payer.Name));
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("ReAssessPayers");
                // The payer is mapped with IsDeleted set, yet still offered here, and the page
                // puts its UTIN into HfPayerUtin.
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlPayer"] = payer.Id.ToString() }, "DdlPayer");
                Assert.Equal(payer.Utin, page.Fields["HfPayerUtin"]);
                Assert.Equal(rate.CategoryId.ToString(), Listed(site.CallPageMethod(ReAssess, "PopulateCategory", $"{{\"revenueNameId\":{rate.RevenueId}}}"))["Billboard"]);

                // The annual fee is due for this year and, as a liability, for the reversed year; the one-off fee once.
                page = site.Post(page, "BtnSave", Picked(rate, "Annual", rate.AnnualId, rate.AnnualAmountId, "2000.00"));
                // Two years are counted for the annual line: this year and the reversed one.
                Assert.Equal("2", page.Text("LlblselectedRevisedYearCount"));
                page = site.Post(page, "BtnSave", Picked(rate, "One-Off", rate.OneOffId, rate.OneOffAmountId, "500.00"));
                // 2000 for this year, plus 2000 as a liability for the reversed year, plus the
                // one-off 500, gives 4500.
                Assert.Equal("4,500.00", page.Text("lblTotalAssAmt"));
                page = site.Post(page, "Btnbulk");
                Assert.Equal("Payer setup and assessed Successfully.", page.Text("LblGudMsg"));
            }

            // Btnbulk also stores one unapproved payer setup per grid line for this year.
            Assert.Equal(2, Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM RevenuePayerSetup WHERE AgentID = @a AND IsApproved = 0 AND TaxYear = @y", ("@a", payer.Id), ("@y", Year))));
            var header = Assessment(payer.Id);
            Assert.Equal(2500m, header["TotalAmount"]);
            // The reversed year's annual fee is held as an unpaid liability on the annual item, so
            // TotalAmount is 2500 and Total is 4500.
            Assert.Equal(2000m, header["UnpaidLiabilities"]);
            Assert.Equal(4500m, header["Total"]);
            Assert.Equal(new[] { (2000m, 2000m), (500m, 0m) }, Items(header["AssReposID"]).Select(i => (i.Amount, i.Unpaid)));
            // Reassessing restores the payer's mapping.
            Assert.Equal(false, TestDb.Scalar("SELECT IsDeleted FROM MappedPayer WHERE AgentID = @a", ("@a", payer.Id)));
        }

        [Fact]
        public void ReAssessPayerRefusesARateThePayerIsAlreadySetUpFor()
        {
            var rate = NewRate();
            var payer = NewPayer();
            // A reversed assessment row for the payer, plus an approved setup for the annual rate
            // that the test then tries to add again.
            TestDb.Execute("INSERT INTO AssessRepository (TaxYear, AgentID, AgentUTIN, AgentName, MinID, InstitutionCode, IsApproved, IsDeleted, ReversalRequest, IsReversed) " +
                "VALUES ('2024', @a, @u, @n, 1, 1, 1, 1, 1, 1)", ("@a", payer.Id), ("@u", payer.Utin), ("@n", payer.Name));
            TestDb.Execute("INSERT INTO RevenuePayerSetup (AgentID, AgentUTIN, AgentName, RevenueID, CategoryID, CategTypeID, LocationID, RevdespID, RevLocID, MinID, InstitutionCode, IsApproved) " +
                "VALUES (@a, @u, @n, @r, @c, @t, @l, @d, @rl, 1, 1, 1)", ("@a", payer.Id), ("@u", payer.Utin), ("@n", payer.Name), ("@r", rate.RevenueId),
                ("@c", rate.CategoryId), ("@t", rate.TypeId), ("@l", rate.LocationId), ("@d", rate.AnnualId), ("@rl", rate.AnnualAmountId));
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("ReAssessPayers");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlPayer"] = payer.Id.ToString() }, "DdlPayer");
                // Saving with nothing picked fails before the duplicate check, with its message in
                // LblMsg.
                Assert.Equal("Please valid revenue name", site.Post(page, "BtnSave").Text("LblMsg"));
                page = site.Post(page, "BtnSave", Picked(rate, "Annual", rate.AnnualId, rate.AnnualAmountId, "2000.00"));
                Assert.Equal("Selected setup combination already exist against this Payer, Please click on the 'Cancel Button' to see details.", page.Text("lblBadMessage"));
            }
            // Both saves are refused, so no header for this year is written.
            Assert.Null(Assessment(payer.Id));
        }

        [Fact]
        public void FreshAssessmentAssessesThePayersApprovedSetupsOncePerTaxYear()
        {
            var rate = NewRate();
            var payer = NewPayer();
            // Two approved setups for this year: annual with quantity 2 at 4000 plus 150 unpaid,
            // and one-off at 500. The shown balance is 4000 + 500 + 150 = 4650.
            foreach (var (setup, amountId, quantity, amount, unpaid) in new[] { (rate.AnnualId, rate.AnnualAmountId, 2, 4000m, 150m), (rate.OneOffId, rate.OneOffAmountId, 1, 500m, 0m) })
            {
                TestDb.Execute("INSERT INTO RevenuePayerSetup (AgentID, AgentUTIN, AgentName, RevenueID, RevenueName, Alias, RevdespID, CategoryID, CategoryName, CategTypeID, CategoryType, " +
                    "LocationID, Location, RevLocID, Quantity, Amount, UnpaidLiabilities, TaxYear, MinID, InstitutionCode, IsApproved) " +
                    "VALUES (@a, @u, @n, @r, @rn, 'Fee', @d, @c, 'Billboard', @t, 'Large', @l, 'Ikeja', @rl, @q, @amt, @unpaid, @y, 1, 1, 1)",
                    ("@a", payer.Id), ("@u", payer.Utin), ("@n", payer.Name), ("@r", rate.RevenueId), ("@rn", rate.Revenue), ("@d", setup), ("@c", rate.CategoryId),
                    ("@t", rate.TypeId), ("@l", rate.LocationId), ("@rl", amountId), ("@q", quantity), ("@amt", amount), ("@unpaid", unpaid), ("@y", Year));
            }
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("FreshAssessment");
                // The tax year dropdown defaults to the current year.
                Assert.Equal(Year, page.Fields["DdlTaxYear"]);
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlTaxAgent"] = payer.Id.ToString() }, "DdlTaxAgent");
                Assert.Equal("4,650.00", page.Text("LblTotalBalances"));
                page = site.Post(page, "BtnSave");
                Assert.Equal("Congratulations! Payer assessment successful.", page.Text("LblGudMsg"));

                // Opening the page again for the same payer is refused, and the Save button is not
                // rendered at all.
                page = site.Get("FreshAssessment");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlTaxAgent"] = payer.Id.ToString() }, "DdlTaxAgent");
                Assert.StartsWith("Either tax payer already assessed for this year", page.Text("lblBadMessage"));
                Assert.DoesNotContain("name=\"BtnSave\"", page.Html);
            }

            var header = Assessment(payer.Id);
            Assert.Equal(4500m, header["TotalAmount"]);
            Assert.Equal(150m, header["UnpaidLiabilities"]);
            Assert.Equal(4650m, header["Total"]);
            var items = Items(header["AssReposID"]);
            Assert.Equal(new[] { (4000m, 150m), (500m, 0m) }, items.Select(i => (i.Amount, i.Unpaid)));
            // Item references are the header reference followed by a two-digit sequence, in item
            // order.
            Assert.Equal(new[] { header["AssReposRefNo"] + "01", header["AssReposRefNo"] + "02" }, items.Select(i => i.Reference));
        }

        [Fact]
        public void FreshAssessmentWaitsForAReversalAwaitingApproval()
        {
            var payer = NewPayer();
            // One approved setup for this year, so only the reversal state below decides the
            // outcome.
            TestDb.Execute("INSERT INTO RevenuePayerSetup (AgentID, AgentUTIN, AgentName, RevenueID, Amount, TaxYear, MinID, InstitutionCode, IsApproved) VALUES (@a, @u, @n, 1, 100, @y, 1, 1, 1)",
                ("@a", payer.Id), ("@u", payer.Utin), ("@n", payer.Name), ("@y", Year));
            // ReversalRequest 1 with IsReversed 0 is a reversal requested but not yet approved,
            // which blocks a fresh assessment.
            TestDb.Execute("INSERT INTO AssessRepository (TaxYearID, TaxYear, AgentID, AgentUTIN, MinID, InstitutionCode, IsApproved, IsDeleted, ReversalRequest, IsReversed) " +
                "SELECT TaxYearID, @y, @a, @u, 1, 1, 1, 1, 1, 0 FROM TaxYear WHERE Year = @y", ("@y", Year), ("@a", payer.Id), ("@u", payer.Utin));
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("FreshAssessment");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlTaxAgent"] = payer.Id.ToString() }, "DdlTaxAgent");
                Assert.Equal("Tax Payer already assessed but reversed, thus; Awaiting reversal approval. Contact your 'Checker'.", page.Text("lblBadMessage"));
            }
        }

        [Fact]
        public void UploadRefusesAFileThatIsNotAWorkbookAndCannotReadAWorkbookUnderMono()
        {
            using (var site = new SiteClient())
            {
                site.SignIn("admin", "Admin@123");
                var page = site.Get("Upload");
                // A .csv upload is refused before anything is shown.
                Assert.Equal("File should be in Excel Format, please check and try again",
                    site.PostFile(page, "btnsave", "FileUpload", "assessments.csv", Encoding.UTF8.GetBytes("AgentUTIN,Amount\nU1,100\n")).Text("LblMsg"));

                // The workbook is saved, but Mono has no OLE DB provider to read it: the grid stays empty, and Save has nothing to send.
                var name = "assessments-" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".xlsx";
                // The name's extension passes the check, and the page reports the file as shown
                // even though its grid ends up empty.
                page = site.PostFile(page, "btnsave", "FileUpload", name, new byte[] { 0x50, 0x4B, 0x03, 0x04 });
                Assert.Equal(name + "'s Data showing in the grid below", page.Text("LblMsg"));
                Assert.Equal("", page.Text("divContent"));
                // Posting btnupload with an empty grid still returns 200.
                Assert.Equal(200, site.Post(page, "btnupload").Status);
            }
        }
    }
}
