/*
 * End-to-end tests for the payer setup pages: each drives the site through a signed-in SiteClient,
 * posts forms and calls page methods, then checks the rows saved in the database. A state
 * (institution code) is created lazily and shared by every test. Each test seeds its own agency
 * through NewAgency, and Insert attaches that state's code as @i to every insert. A test signs in
 * as the agency's officer, chooses the payer, adds rows to the grid through Add, and posts a save
 * button. The results are read back from RevenuePayerSetup, AssessRepository and
 * PayerAssessDetails.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Payer creation (~/PayerCreate, ~/AdditionalPayerSetup): payers set up for approved rates, the setups added to
    /// the grid one at a time and saved together, with the payer's assessment. The tests work in a state of their own
    /// (its approval counts and signatory as the seeds give the Demo State), and each makes its own agency there with an
    /// officer, an approved annual rate at two locations and a payer the agency has taken on.
    /// </summary>
    public class PayerCreationTests
    {
        /// <summary>
        /// Lazy&lt;T&gt; defaults to thread-safe execution and publication, so NewState runs once,
        /// on first use, even when tests run in parallel; every agency seeded afterwards refers to
        /// the same code.
        /// </summary>
        private static readonly Lazy<int> State = new Lazy<int>(NewState);

        /// <summary>
        /// Holds the ids and names of one test's seeded rows, filled in by NewAgency in order, so
        /// each id is set before the inserts that refer to it.
        /// </summary>
        private sealed class Agency
        {
            /// <summary>
            /// MinId is the agency's Ministry row. RevdespId is its approved setup description,
            /// which the frequency list offers as Annual.
            /// </summary>
            public long MinId, RevenueId, CategoryId, CategTypeId, RevdespId;
            /// <summary>
            /// Indexed in step with LocationNames and Amounts: entry 0 is the first location, entry
            /// 1 the second, and RevLocIds holds the RevenueLocationSetupDetails id of the rate
            /// there.
            /// </summary>
            public long[] LocationIds, RevLocIds;
            /// <summary>
            /// Per-location rates that Add picks by the same index, so location 1 with quantity 2
            /// gives 7500 × 2 = 15000.
            /// </summary>
            public decimal[] Amounts = { 5000m, 7500m };
            public string User, RevenueName, CategoryName, CategoryType;
            public string[] LocationNames;
            public long AgentId;
            public string PayerName;
        }

        /// <summary>
        /// Checks the lists the pages offer: only payers the agency has mapped, and only approved
        /// setup descriptions.
        /// </summary>
        [Fact]
        public void PageMethodsOfferTheAgencysPayersAndApprovedRates()
        {
            var agency = NewAgency();
            // A second description with IsApproved 0, given a rate of 900 at the first location,
            // so the frequency list can be checked to leave it out.
            var unapproved = Insert("INSERT INTO RevenueSetUpDescription (RevenueID, Alias, FrequencyID, MinID, InstitutionCode, IsApproved) VALUES (@r, 'Pending', 1, @m, @i, 0)",
                ("@r", agency.RevenueId), ("@m", agency.MinId));
            AddRate(agency, unapproved, agency.LocationIds[0], 900m);
            // This payer has no MappedPayer row, so it must not appear among the agency's payers.
            var stranger = UnmappedPayer();
            using (var site = SignedIn(agency))
            {
                var page = site.Get("PayerCreate");
                // Wrapping the name in > and < matches the text of an option element, not the name
                // appearing anywhere in the page.
                Assert.Contains(">" + agency.PayerName + "<", page.Html);
                Assert.DoesNotContain(stranger, page.Html);
                Assert.Contains(">" + agency.RevenueName + "<", page.Html);

                // Page methods take JSON arguments and answer with Text/Value pairs; each call
                // below uses the ids the previous list would have offered.
                const string path = "Tiers/AssPayerSetUp.aspx";
                Assert.Contains("\"Text\":\"" + agency.CategoryName + "\",\"Value\":\"" + agency.CategoryId + "\"",
                    site.CallPageMethod(path, "PopulateCategory", "{\"revenueNameId\":" + agency.RevenueId + "}"));
                Assert.Contains("\"Text\":\"" + agency.CategoryType + "\",\"Value\":\"" + agency.CategTypeId + "\"",
                    site.CallPageMethod(path, "PopulateSubCategory", "{\"categoryNameId\":" + agency.CategoryId + "}"));
                var locations = site.CallPageMethod(path, "PopulateLocationName",
                    $"{{\"cRevenueId\":{agency.RevenueId},\"cCategoryId\":{agency.CategoryId},\"cCategoryTypeId\":{agency.CategTypeId}}}");
                Assert.Contains(agency.LocationNames[0], locations);
                Assert.Contains(agency.LocationNames[1], locations);
                var frequencies = site.CallPageMethod(path, "PopulateFrequencyName",
                    $"{{\"cCategoryId\":{agency.CategoryId},\"cCategoryTypeId\":{agency.CategTypeId},\"cRevenueId\":{agency.RevenueId},\"cLocalId\":{agency.LocationIds[0]}}}");
                Assert.Contains("\"Text\":\"Annual\",\"Value\":\"" + agency.RevdespId + "\"", frequencies);
                Assert.DoesNotContain("\"Value\":\"" + unapproved + "\"", frequencies);
                // The amount list for the second location should show its 7500 rate with two
                // decimals, valued by that rate's RevLocIds entry.
                var amounts = site.CallPageMethod("Tiers/AdditionalPayerSetups.aspx", "PopulateAmountName",
                    $"{{\"cCategoryId\":{agency.CategoryId},\"cCategoryTypeId\":{agency.CategTypeId},\"cRevenueId\":{agency.RevenueId},\"cLocalId\":{agency.LocationIds[1]},\"cfreqcode\":{agency.RevdespId}}}");
                Assert.Contains("\"Text\":\"7500.00\",\"Value\":\"" + agency.RevLocIds[1] + "\"", amounts);
            }
        }

        /// <summary>
        /// Two rows are traced: 5000 × 1 with no unpaid amount gives Total 5000, and 7500 × 2 with
        /// 300 unpaid gives Amount 15000 and Total 15300. The assessment then totals 5000 + 15300 =
        /// 20300, with one detail row per setup.
        /// </summary>
        [Fact]
        public void PayerIsSetUpForSeveralRatesAndAssessed()
        {
            var agency = NewAgency();
            using (var site = SignedIn(agency))
            {
                var page = ChoosePayer(site, "PayerCreate", agency);
                // The label shows the email that NewPayer stored for the payer.
                Assert.Equal("payer@localhost", page.Text("LblEmail"));
                page = Add(site, page, agency, 0);
                page = Add(site, page, agency, 1, quantity: 2, unpaid: "300");
                Assert.Equal(2, Rows(page));

                page = site.Post(page, "Btnbulk");
                Assert.Equal("Payer setup and assessed Successfully.", page.Text("LblGudMsg"));
            }
            var setups = Setups(agency);
            Assert.Equal(new[] { 5000m, 15000m }, setups.Select(r => (decimal)r["Amount"]));
            Assert.Equal(new[] { 5000m, 15300m }, setups.Select(r => (decimal)r["Total"]));
            Assert.Equal(new[] { 1, 2 }, setups.Select(r => (int)r["Quantity"]));
            // Saved setups wait for approval, and TaxYear is stored as the current year's text.
            Assert.All(setups, r => Assert.Equal(false, r["IsApproved"]));
            Assert.All(setups, r => Assert.Equal(DateTime.Now.Year.ToString(), r["TaxYear"]));
            var assessment = TestDb.Select("SELECT TotalAmount, UnpaidLiabilities, Total, IsApproved FROM AssessRepository WHERE AgentID = @a", ("@a", agency.AgentId)).Rows[0];
            Assert.Equal(20300m, assessment["Total"]);
            Assert.Equal(300m, assessment["UnpaidLiabilities"]);
            Assert.Equal(2, Convert.ToInt32(TestDb.Scalar("SELECT COUNT(*) FROM PayerAssessDetails WHERE AgentID = @a", ("@a", agency.AgentId))));
        }

        /// <summary>
        /// The payer is first set up and assessed for location 0. AdditionalPayerSetup then
        /// preselects that payer, and location 1 with 250.50 unpaid gives Total 7500 + 250.50 =
        /// 7750.50. Btnbulk on this page leaves the assessment at its first total of 5000.
        /// </summary>
        [Fact]
        public void SetupsAreAddedToAPayerAlreadySetUp()
        {
            var agency = NewAgency();
            using (var site = SignedIn(agency))
            {
                Save(site, agency, 0);
                var page = site.Get("AdditionalPayerSetup");
                Assert.Equal(agency.AgentId.ToString(), page.Fields["DdlPayer"]);
                page = Add(site, page, agency, 1, unpaid: "250.50");
                page = site.Post(page, "Btnbulk");
                Assert.Equal("Payer setup successfully.", page.Text("LblGudMsg"));
            }
            Assert.Equal(new[] { 5000m, 7500m }, Setups(agency).Select(r => (decimal)r["Amount"]));
            Assert.Equal(7750.50m, Setups(agency)[1]["Total"]);
            Assert.Equal(5000m, TestDb.Scalar("SELECT Total FROM AssessRepository WHERE AgentID = @a", ("@a", agency.AgentId)));
        }

        /// <summary>
        /// btnSaveAssess adds the new setup to the existing assessment instead of creating a second
        /// one: 5000 + 7500 + 100 unpaid = 12600, with both amounts in its details in insertion
        /// order.
        /// </summary>
        [Fact]
        public void AddedSetupsJoinThePayersAssessment()
        {
            var agency = NewAgency();
            using (var site = SignedIn(agency))
            {
                Save(site, agency, 0);
                var page = Add(site, site.Get("AdditionalPayerSetup"), agency, 1, unpaid: "100");
                page = site.Post(page, "btnSaveAssess");
                Assert.Equal("Payer Setup & Assessed Successfully", page.Text("LblGudMsg"));
            }
            var assessment = TestDb.Select("SELECT AssReposID, Total, IsApproved FROM AssessRepository WHERE AgentID = @a", ("@a", agency.AgentId));
            Assert.Equal(1, assessment.Rows.Count);
            Assert.Equal(12600m, assessment.Rows[0]["Total"]);
            Assert.Equal(new[] { 5000m, 7500m }, TestDb.Select("SELECT Amount FROM PayerAssessDetails WHERE AssReposID = @r ORDER BY PayerAssDetailID",
                ("@r", assessment.Rows[0]["AssReposID"])).Rows.Cast<DataRow>().Select(r => (decimal)r["Amount"]));
        }

        /// <summary>
        /// Posting BtnSave before any choice is refused with an error in lblBadMessages. A repeated
        /// combination is refused while it is only in the grid, and also once saved, on either
        /// page, so a single setup remains.
        /// </summary>
        [Fact]
        public void AnIncompleteOrRepeatedCombinationIsNotAdded()
        {
            var agency = NewAgency();
            using (var site = SignedIn(agency))
            {
                var page = ChoosePayer(site, "PayerCreate", agency);
                Assert.Equal("Please ensure you've make all necessaries selection", site.Post(page, "BtnSave").Text("lblBadMessages"));

                page = Add(site, page, agency, 0);
                page = Add(site, page, agency, 0);
                Assert.Equal("Selected setup combination already been added to the gridview against this Payer, Please review your entries.", page.Text("lblBadMessage"));
                Assert.Equal(1, Rows(page));
                site.Post(page, "Btnbulk");

                page = Add(site, ChoosePayer(site, "PayerCreate", agency), agency, 0);
                Assert.Equal("Selected setup combination already exist against this Payer, Please click on the 'Cancel Button' to see details.", page.Text("lblBadMessage"));
                page = Add(site, site.Get("AdditionalPayerSetup"), agency, 0);
                Assert.Equal("Selected setup combination already exist against this Payer, Please click on the 'Cancel Button' to see details.", page.Text("lblBadMessage"));
            }
            Assert.Single(Setups(agency));
        }

        /// <summary>
        /// The grid's first row (ctl00) is deleted after two rows are added, so only the 7500 row
        /// at location 1 is saved.
        /// </summary>
        [Fact]
        public void ARemovedRowIsNotSaved()
        {
            var agency = NewAgency();
            using (var site = SignedIn(agency))
            {
                var page = Add(site, Add(site, ChoosePayer(site, "PayerCreate", agency), agency, 0), agency, 1);
                page = site.Post(page, "GridViewPayer$ctl00$BtnDeleteRow");
                Assert.Equal(1, Rows(page));
                site.Post(page, "Btnbulk");
            }
            Assert.Equal(new[] { 7500m }, Setups(agency).Select(r => (decimal)r["Amount"]));
        }

        /// <summary>
        /// The assessment is inserted for the TaxYear row whose Year is the current year, which
        /// makes the payer count as already assessed. Btnbulk is then refused, and no setup rows
        /// are written.
        /// </summary>
        [Fact]
        public void APayerAssessedThisYearIsNotSetUpAfresh()
        {
            var agency = NewAgency();
            TestDb.Execute(@"INSERT INTO AssessRepository (AssReposRefNo, TaxYearID, TaxYear, AgentID, MinID, InstitutionCode, Total, IsApproved)
                SELECT 'T1', t.TaxYearID, t.Year, @a, @m, @i, 100, 1 FROM TaxYear t WHERE t.Year = YEAR(NOW())", ("@a", agency.AgentId), ("@m", agency.MinId), ("@i", State.Value));
            using (var site = SignedIn(agency))
            {
                var page = site.Post(Add(site, ChoosePayer(site, "PayerCreate", agency), agency, 0), "Btnbulk");
                Assert.Equal("Payer already assessed for this year. Please check list of assessment to confirm.", page.Text("LblMsg"));
            }
            Assert.Empty(Setups(agency));
        }

        /// <summary>
        /// The password has to match the one copied from user 1 when the officer was seeded. The
        /// state code goes in as the third sign-in value, and landing on /StartPage shows that
        /// sign-in succeeded. The caller disposes the client.
        /// </summary>
        private static SiteClient SignedIn(Agency agency)
        {
            var site = new SiteClient();
            Assert.EndsWith("/StartPage", site.SignIn(agency.User, "Admin@123", State.Value.ToString()).Url.AbsolutePath);
            return site;
        }

        /// <summary>
        /// Loads the page and posts it back with the agency's payer chosen in DdlPayer, the choice
        /// Add's rows are made against.
        /// </summary>
        private static SitePage ChoosePayer(SiteClient site, string route, Agency agency) =>
            site.Post(site.Get(route), null, new Dictionary<string, string> { ["DdlPayer"] = agency.AgentId.ToString() }, "DdlPayer");

        /// <summary>Adds the rate at the location to the grid, with what the page's script keeps of the lists' picks.</summary>
        private static SitePage Add(SiteClient site, SitePage page, Agency agency, int location, int quantity = 1, string unpaid = "")
        {
            // Formatting with "0.00" turns 7500m into "7500.00", the amount text the list offers.
            // HfAmtbyQuatity carries amount × quantity, for example "15000.00" for quantity 2.
            // TxtQty is left empty for quantity 1. txtAmount carries the unpaid amount that
            // becomes UnpaidLiabilities.
            var amount = agency.Amounts[location].ToString("0.00");
            return site.Post(page, "BtnSave", new Dictionary<string, string>
            {
                ["DdlRevName"] = agency.RevenueId.ToString(), ["HfRevName"] = agency.RevenueName, ["HfRevNameValue"] = agency.RevenueId.ToString(),
                ["Hfcatname"] = agency.CategoryName, ["HfcatnameValue"] = agency.CategoryId.ToString(),
                ["Hfcatgrpname"] = agency.CategoryType, ["HfcatgrpnameValue"] = agency.CategTypeId.ToString(),
                ["HfselectedDdlLocal"] = agency.LocationNames[location], ["HfselectedDdlLocalValue"] = agency.LocationIds[location].ToString(),
                ["HfDdlFreName"] = "Annual", ["HfDdlFreNameValue"] = agency.RevdespId.ToString(),
                ["HfDdlAmount"] = amount, ["HfDdlAmountValue"] = agency.RevLocIds[location].ToString(),
                ["TxtQty"] = quantity == 1 ? "" : quantity.ToString(), ["HfAmtbyQuatity"] = (agency.Amounts[location] * quantity).ToString("0.00"),
                ["txtAmount"] = unpaid
            });
        }

        /// <summary>
        /// Sets up and assesses the payer for one location through PayerCreate, asserting success;
        /// the later tests build on this.
        /// </summary>
        private static void Save(SiteClient site, Agency agency, int location) =>
            Assert.Equal("Payer setup and assessed Successfully.", site.Post(Add(site, ChoosePayer(site, "PayerCreate", agency), agency, location), "Btnbulk").Text("LblGudMsg"));

        /// <summary>
        /// Each grid row has one delete button whose name ends in BtnDeleteRow, so counting those
        /// names counts rows.
        /// </summary>
        private static int Rows(SitePage page) => Regex.Matches(page.Html, "name=\"[^\"]*BtnDeleteRow\"").Count;

        /// <summary>
        /// Ordering by RevPayerID returns setups in the order they were saved, which the tests'
        /// expected arrays follow.
        /// </summary>
        private static List<DataRow> Setups(Agency agency) =>
            TestDb.Select("SELECT * FROM RevenuePayerSetup WHERE AgentID = @a ORDER BY RevPayerID", ("@a", agency.AgentId)).Rows.Cast<DataRow>().ToList();

        /// <summary>
        /// Random.Next excludes its upper bound, so codes run from 80000 to 99998. The inserts use
        /// TestDb.Execute directly, not Insert, because State.Value is still being created when
        /// they run.
        /// </summary>
        private static int NewState()
        {
            var code = new Random().Next(80000, 99999);
            TestDb.Execute(@"INSERT INTO Institution (InstitutionCode, StateName, StateID) VALUES (@i, @n, @s);
                INSERT INTO MaxApprovalCount (InstitutionCode, AppApprovalCode, AppApprovalCount) VALUES (@i, 'PAYERSETUP', 1), (@i, 'ASSESSMENT', 1);
                INSERT INTO SignatureSettings (InstitutionCode, SignatoryTitle, IsActive) VALUES (@i, 'Chairman', 1);",
                ("@i", code), ("@n", "Payer State " + code), ("@s", "P" + code));
            return code;
        }

        private static Agency NewAgency()
        {
            // An eight-character hex suffix keeps every name unique, so page text checks and
            // per-agency queries cannot match another test's rows.
            var id = Guid.NewGuid().ToString("N").Substring(0, 8);
            var agency = new Agency
            {
                User = "payer" + id, RevenueName = "Shop permit " + id, CategoryName = "Retail " + id, CategoryType = "Kiosk " + id,
                LocationNames = new[] { "Ikeja " + id, "Yaba " + id }, PayerName = "ADE STORES " + id.ToUpperInvariant()
            };
            // Each insert below takes ids from the ones before it: Ministry, then revenue,
            // category, category type, locations, description, rates and payer.
            agency.MinId = Insert("INSERT INTO Ministry (MinName, MinistryCode, InstitutionCode, QuantityBase, NonAssBaseSetUp, AssessmentTypeId) VALUES (@n, 'PC', @i, 1, 1, 1)",
                ("@n", "Agency " + id));
            // An officer of the agency with the administrator's password.
            TestDb.Execute(@"INSERT INTO UsersInformation (UserName, Password, VCode, FirstName, LastName, Email, MinID, StateName, InstitutionCode,
                    UserLevelID, ActivationCode, IsEnabled, IsAccountActivated, AccountActivatedDate, EnabledDate, MaxAppConstant, IsApproved,
                    MaxApprovedCount, ApprovalCount, CreatedBy, CreatedByID)
                SELECT @n, u.Password, u.VCode, 'Payer', 'Officer', 'officer@localhost', @m, 'Payer State', @i, 3, UUID(), 1, 1, NOW(), NOW(), 1, 1, 1, 1, 'admin', 1
                FROM UsersInformation u WHERE u.UserID = 1", ("@n", agency.User), ("@m", agency.MinId), ("@i", State.Value));
            agency.RevenueId = Insert("INSERT INTO RevenueName (RevenueCode, RevenueName, MinID) VALUES ('SP', @n, @m)", ("@n", agency.RevenueName), ("@m", agency.MinId));
            agency.CategoryId = Insert("INSERT INTO RevenueCategorySetup (CategoryName, RevenueID, MinID, InstitutionCode) VALUES (@n, @r, @m, @i)",
                ("@n", agency.CategoryName), ("@r", agency.RevenueId), ("@m", agency.MinId));
            agency.CategTypeId = Insert("INSERT INTO RevenueCategrpDetails (CategoryGrpName, CategoryID, RevenueID, MinID, InstitutionCode) VALUES (@n, @c, @r, @m, @i)",
                ("@n", agency.CategoryType), ("@c", agency.CategoryId), ("@r", agency.RevenueId), ("@m", agency.MinId));
            // One approved location per name, with ids kept in the same order as LocationNames.
            agency.LocationIds = agency.LocationNames.Select(name => Insert(
                "INSERT INTO RevenueLocation (LocationName, RevenueID, RevenueName, MinID, InstitutionCode, IsApproved) VALUES (@n, @r, @rn, @m, @i, 1)",
                ("@n", name), ("@r", agency.RevenueId), ("@rn", agency.RevenueName), ("@m", agency.MinId))).ToArray();
            // The approved description that carries the agency's rates; the revenue name is reused
            // as its alias.
            agency.RevdespId = Insert("INSERT INTO RevenueSetUpDescription (RevenueID, Alias, FrequencyID, MinID, InstitutionCode, IsApproved) VALUES (@r, @n, 2, @m, @i, 1)",
                ("@r", agency.RevenueId), ("@n", agency.RevenueName), ("@m", agency.MinId));
            // One rate per location from Amounts, so RevLocIds[0] is the 5000 rate and
            // RevLocIds[1] the 7500 rate.
            agency.RevLocIds = new[] { 0, 1 }.Select(i => AddRate(agency, agency.RevdespId, agency.LocationIds[i], agency.Amounts[i])).ToArray();
            // The payer comes last because mapping it needs MinId.
            agency.AgentId = NewPayer(agency);
            return agency;
        }

        /// <summary>The amount at a location of a rate setup (its category and sub-category as the agency's), approved.</summary>
        private static long AddRate(Agency agency, long revdespId, long locationId, decimal amount)
        {
            // A category-type row links the description to the agency's category and type; the
            // location rate below refers to it through @ct.
            var catType = Insert(@"INSERT INTO RevenueCatTypeSetupDetails (RevdespID, RevenueID, CategoryID, CategoryName, CategTypeID, CategoryType, MinID, InstitutionCode)
                VALUES (@d, @r, @c, @cn, @t, @tn, @m, @i)", ("@d", revdespId), ("@r", agency.RevenueId), ("@c", agency.CategoryId), ("@cn", agency.CategoryName),
                ("@t", agency.CategTypeId), ("@tn", agency.CategoryType), ("@m", agency.MinId));
            // The returned id is the value the amount list offers and the one Add posts as
            // HfDdlAmountValue.
            return Insert(@"INSERT INTO RevenueLocationSetupDetails (RevdespID, RevCatTypeID, RevenueID, CategoryID, CategTypeID, LocationID, Amount, MinID, InstitutionCode, IsApproved)
                VALUES (@d, @ct, @r, @c, @t, @l, @a, @m, @i, 1)", ("@d", revdespId), ("@ct", catType), ("@r", agency.RevenueId), ("@c", agency.CategoryId),
                ("@t", agency.CategTypeId), ("@l", locationId), ("@a", amount), ("@m", agency.MinId));
        }

        /// <summary>A registered payer taken on by the agency; returns its AgentID.</summary>
        private static long NewPayer(Agency agency)
        {
            // 4000000000 does not fit in an int, hence the long literal; adding 1 to 999999998
            // gives ten-digit values from 4000000001 to 4999999998.
            var utin = (4000000000L + new Random().Next(1, 999999999)).ToString();
            var agentId = Insert(@"INSERT INTO Payer (AgentUTIN, AgentName, PresentAddress, PhoneNO, Email, LgaID, InstitutionCode, MerchantCode)
                VALUES (@u, @n, '1 Allen Avenue', '08030000000', 'payer@localhost', 1, @i, 'P')", ("@u", utin), ("@n", agency.PayerName));
            // The MappedPayer row ties the payer to the agency's MinId; that row is the difference
            // between this payer and the one from UnmappedPayer.
            TestDb.Execute(@"INSERT INTO MappedPayer (AgentID, AgentUTIN, AgentName, PresentAddress, PhoneNO, Email, LgaID, MinID, InstitutionCode, MerchantCode, Mappedby, MappedbyID)
                VALUES (@id, @u, @n, '1 Allen Avenue', '08030000000', 'payer@localhost', 1, @m, @i, 'P', 'admin', 1)",
                ("@id", agentId), ("@u", utin), ("@n", agency.PayerName), ("@m", agency.MinId), ("@i", State.Value));
            // The returned AgentID is what the tests select in DdlPayer and filter every saved row
            // by.
            return agentId;
        }

        /// <summary>A registered payer no agency has taken on; returns its name.</summary>
        private static string UnmappedPayer()
        {
            var name = "STRANGER " + Guid.NewGuid().ToString("N").Substring(0, 8).ToUpperInvariant();
            // Only a Payer row is written, in the tests' state, so the payer exists but no agency
            // has taken it on.
            TestDb.Execute("INSERT INTO Payer (AgentUTIN, AgentName, InstitutionCode) VALUES ('4000000000', @n, @i)", ("@n", name), ("@i", State.Value));
            return name;
        }

        /// <summary>Runs the insert with the state's code as @i; returns the new row's id.</summary>
        private static long Insert(string sql, params (string, object)[] parameters) =>
            Convert.ToInt64(TestDb.Scalar(sql + "; SELECT LAST_INSERT_ID();", parameters.Append(("@i", State.Value)).ToArray()));
    }
}
