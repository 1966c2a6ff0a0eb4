/*
 * Drives the payer list and mapping pages through SiteClient and checks both the returned HTML and
 * the database rows afterwards. Data is set up with PayerData or direct SQL, with random UTINs,
 * names and business types so each test's rows stay apart in the shared database. Most tests sign
 * in as the administrator, whose own mappings land under MinID 1, and work on payers of agency 2;
 * one signs in as an agency-2 user made by NewAgencyUser. Postbacks name a button or an event
 * target, found with PayerData.LinkTarget and ItemPrefix. The ViewAbsorbPayer page methods are
 * called with hand-built JSON after the page has been fetched in the same session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Payer lists and mapping: ~/AbsorbPayer, ~/ViewAbsorbPayer, MappedPayer, ~/PayerProfile,
    /// ~/PayerAwaitingAssessments, ~/AwaitingPayer, ~/DisabledPayers, as the signed-in administrator (agency 1, the board).
    /// </summary>
    public class PayerListsTests
    {
        /// <summary>
        /// The page whose page methods the ViewAbsorbPayer tests call; the browsing steps use the
        /// ViewAbsorbPayer route instead.
        /// </summary>
        private const string PageMethods = "Tiers/ViewAbsorbPayer.aspx";

        /// <summary>
        /// Each call signs in afresh, so every test has its own session; callers dispose the client
        /// through using.
        /// </summary>
        private static SiteClient SignedIn()
        {
            var site = new SiteClient();
            site.SignIn("admin", "Admin@123");
            return site;
        }

        /// <summary>
        /// A random business type from 100000 upwards is unlikely to match an existing
        /// CategoryDetailsMap row, so only the mapping a test inserts applies.
        /// </summary>
        private static int NewBusinessType() => new Random().Next(100000, int.MaxValue);

        /// <summary>
        /// COUNT(*) comes back as a provider-specific number; converting it to long lets tests
        /// compare it with 1L and 0L.
        /// </summary>
        private static long Count(string sql, params (string, object)[] parameters) => Convert.ToInt64(TestDb.Scalar(sql, parameters));

        [Fact]
        public void RegistryPayersAreAbsorbedIntoTheAgencyAndTheAgenciesTheirBusinessTypeNeeds()
        {
            var businessType = NewBusinessType();
            // Mapping the business type to agency 2 makes absorption add that agency beside the
            // signed-in agency 1.
            TestDb.Execute("INSERT INTO CategoryDetailsMap (BusinessTypeId, BusinessTypeName, MinID, InstitutionCode) VALUES (@b, 'Trading', 2, 1)", ("@b", businessType));
            var first = PayerData.NewRegistryPayer(businessType);
            var second = PayerData.NewRegistryPayer(businessType);
            using (var site = SignedIn())
            {
                // The absorb page embeds the registry's agents endpoint for the merchant code, and
                // that endpoint must list the registry payer made above.
                var page = site.Get("AbsorbPayer");
                Assert.Contains("http://127.0.0.1:5080/localizedpayer/api/reg/agents/2501", page.Html);
                Assert.Contains(first.Utin, site.Get("http://127.0.0.1:5080/localizedpayer/api/reg/agents/2501").Html);

                // hfSelectedPayer carries a JSON array of the ticked UTINs, so both payers are
                // absorbed in one post.
                page = site.Post(page, "BtnMap", new Dictionary<string, string> { ["hfSelectedPayer"] = $"[\"{first.Utin}\",\"{second.Utin}\"]" });
                Assert.Equal("Payer mapped successfully.", page.Text("LblGudMsg"));
            }
            // For each payer the test checks four things: a mapping to agency 1 under the
            // registry's name, exactly one mapping to agency 2, an appearance row for agency 2,
            // and its business-type requirement marked as mapped.
            foreach (var payer in new[] { first, second })
            {
                Assert.Equal(payer.Name, TestDb.Scalar("SELECT AgentName FROM MappedPayer WHERE AgentUTIN = @u AND MinID = 1", ("@u", payer.Utin)));
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM MappedPayer WHERE AgentUTIN = @u AND MinID = 2", ("@u", payer.Utin)));
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM PayerMdaAppearance WHERE AgentUTIN = @u AND MinID = 2", ("@u", payer.Utin)));
                Assert.Equal(true, TestDb.Scalar("SELECT IsMapped FROM CategoryMdaReqMapping WHERE AgentUTIN = @u", ("@u", payer.Utin)));
            }
        }

        [Fact]
        public void AnAddendumPayerIsAbsorbedIntoTheAgencyOnly()
        {
            var businessType = NewBusinessType();
            TestDb.Execute("INSERT INTO CategoryDetailsMap (BusinessTypeId, BusinessTypeName, MinID, InstitutionCode) VALUES (@b, 'Trading', 2, 1)", ("@b", businessType));
            var payer = PayerData.NewRegistryPayer(businessType);
            using (var site = SignedIn())
            {
                // BtnAddMap is the addendum mapping: with the same business-type mapping as the
                // test above, the payer goes to agency 1 only.
                var page = site.Post(site.Get("AbsorbPayer"), "BtnAddMap", new Dictionary<string, string> { ["hfSelectedPayer"] = $"[\"{payer.Utin}\"]" });
                Assert.Equal("Payer mapped successfully.", page.Text("LblGudMsg"));
            }
            Assert.Equal(1L, Count("SELECT COUNT(*) FROM MappedPayer WHERE AgentUTIN = @u AND MinID = 1", ("@u", payer.Utin)));
            // No row for agency 2 shows that the business-type mapping was not applied on this
            // path.
            Assert.Equal(0L, Count("SELECT COUNT(*) FROM MappedPayer WHERE AgentUTIN = @u AND MinID = 2", ("@u", payer.Utin)));
        }

        [Fact]
        public void APayerTheRegistryDoesNotKnowIsNotAbsorbedAndAnUnmappedBusinessTypeIsRecorded()
        {
            // No CategoryDetailsMap row is written for this business type.
            var payer = PayerData.NewRegistryPayer(NewBusinessType());
            using (var site = SignedIn())
            {
                var page = site.Post(site.Get("AbsorbPayer"), "BtnMap", new Dictionary<string, string> { ["hfSelectedPayer"] = "[\"0000000000\"]" });
                Assert.Equal("Payer record not found", page.Text("lblBadMessage"));

                // A fresh copy of the page is posted, not the refused page.
                page = site.Post(site.Get("AbsorbPayer"), "BtnMap", new Dictionary<string, string> { ["hfSelectedPayer"] = $"[\"{payer.Utin}\"]" });
                Assert.Equal("Payer mapped successfully.", page.Text("LblGudMsg"));
            }
            // The payer is still absorbed, but its business type maps to no agency, so IsMapped is
            // recorded as false.
            Assert.Equal(false, TestDb.Scalar("SELECT IsMapped FROM CategoryMdaReqMapping WHERE AgentUTIN = @u", ("@u", payer.Utin)));
        }

        [Fact]
        public void TheBoardViewsAnAgencysPayersAndSearchesThemByName()
        {
            // NewPayer(2) maps the payer to agency 2 before the board opens that agency's list.
            var payer = PayerData.NewPayer(2);
            using (var site = SignedIn())
            {
                var page = site.Get("ViewAbsorbPayer");
                // The agency's list is paged 50 a page and other tests add payers to it: the search below finds this one.
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlHarministry"] = "2" }, "DdlHarministry");
                Assert.Contains("Ministry of Commerce", page.Html);

                // Names are "PAYER " plus eight hex digits, so Substring(6) searches by those
                // eight digits alone, which no other test's payer name should hold.
                page = site.Post(page, "BtnSearch", new Dictionary<string, string> { ["LblSeacrhString"] = payer.Name.Substring(6) });
                Assert.Contains(payer.Utin, page.Html);
                // The search narrows the list to a single page.
                Assert.StartsWith("Page 1 of 1", page.Text("lblpage"));

                // Following the delist link puts the row's UTIN into the hidden HfAgentForDelist
                // field.
                page = site.Post(page, null, null, PayerData.LinkTarget(page, "lnkDelist", payer.Utin));
                Assert.Equal(payer.Utin, page.Fields["HfAgentForDelist"]);

                // BtnReload brings the browser back to the list route.
                page = site.Post(page, "BtnReload");
                Assert.EndsWith("/ViewAbsorbPayer", page.Url.AbsolutePath);
            }
        }

        [Fact]
        public void AnAgencyUserSeesAndEditsTheAgencysOwnPayers()
        {
            var payer = PayerData.NewPayer(2);
            var newName = PayerData.Unique("Corrected").ToUpperInvariant();
            using (var site = new SiteClient())
            {
                // The user belongs to agency 2, the payer's agency, so the list opens on that
                // agency's payers without the agency drop-down.
                site.SignIn(PayerData.NewAgencyUser(2), "Admin@123");
                var page = site.Get("ViewAbsorbPayer");
                Assert.DoesNotContain("DdlHarministry", page.Html);
                // Edit puts the row into edit mode. Removing "lnkUpdate" from its update link's
                // target leaves the naming prefix shared by the row's textboxes.
                page = site.Post(page, null, null, PayerData.LinkTarget(page, "lnkEdit", payer.Utin));
                var prefix = PayerData.LinkTarget(page, "lnkUpdate", payer.Utin).Replace("lnkUpdate", "");
                // Only name and phone are posted; the email check below shows that the stored
                // email is kept.
                page = site.Post(page, null, new Dictionary<string, string> { [prefix + "txtAgentName"] = newName, [prefix + "txtPhone"] = "08034444444" },
                    PayerData.LinkTarget(page, "lnkUpdate", payer.Utin));
                Assert.Contains(newName, page.Html);
                var row = TestDb.Select("SELECT AgentName, PhoneNO, Email FROM MappedPayer WHERE AgentUTIN = @u", ("@u", payer.Utin)).Rows[0];
                Assert.Equal(newName, row["AgentName"]);
                Assert.Equal("08034444444", row["PhoneNO"]);
                Assert.Equal("payer@localhost", row["Email"]);

                // Edit mode is entered again and the prefix is read anew before only the email is
                // changed.
                page = site.Post(page, null, null, PayerData.LinkTarget(page, "lnkEdit", payer.Utin));
                prefix = PayerData.LinkTarget(page, "lnkUpdate", payer.Utin).Replace("lnkUpdate", "");
                site.Post(page, null, new Dictionary<string, string> { [prefix + "txtmail"] = "edited@localhost" }, PayerData.LinkTarget(page, "lnkUpdate", payer.Utin));
                Assert.Equal("edited@localhost", TestDb.Scalar("SELECT Email FROM MappedPayer WHERE AgentUTIN = @u", ("@u", payer.Utin)));
            }
        }

        [Fact]
        public void AMappedPayerIsEditedThroughThePageMethods()
        {
            var payer = PayerData.NewPayer(2);
            // The approved setup lets the test check that a renamed payer is renamed in
            // RevenuePayerSetup too.
            var setup = PayerData.NewSetup(payer, PayerData.NewRate(2, 100m), 2, true);
            // MappedPayaID is the mapping row's key, which FetchUserInfo takes.
            var mappedId = TestDb.Scalar("SELECT MappedPayaID FROM MappedPayer WHERE AgentUTIN = @u", ("@u", payer.Utin));
            var newName = PayerData.Unique("Edited").ToUpperInvariant();
            using (var site = SignedIn())
            {
                // The list page is fetched first, in the same signed-in session as the page-method
                // calls.
                site.Get("ViewAbsorbPayer");
                Assert.Contains($"\"AgentUtin\":\"{payer.Utin}\"", site.CallPageMethod(PageMethods, "FetchUserInfo", $"{{\"MappedPayaID\":\"{mappedId}\"}}"));
                Assert.Contains("\"LgaName\":\"Central\"", site.CallPageMethod(PageMethods, "GetLocalGovtList", "{}"));

                // An empty AgentName is refused, with the message in the JSON reply.
                var empty = site.CallPageMethod(PageMethods, "UpadtetUserData", $"{{\"cMappedInformation\":{{\"AgentID\":\"{payer.AgentId}\",\"AgentUtin\":\"{payer.Utin}\",\"AgentName\":\"\"}}}}");
                Assert.Contains("Record not updated please fill all entries", empty);

                // The JSON is built by hand, so the values must hold no quotes; LgaId is sent as a
                // number and becomes the row's LgaID of 3.
                var saved = site.CallPageMethod(PageMethods, "UpadtetUserData", $"{{\"cMappedInformation\":{{\"AgentID\":\"{payer.AgentId}\",\"AgentUtin\":\"{payer.Utin}\"," +
                    $"\"AgentName\":\"{newName}\",\"Salutation\":\"Chief\",\"PresentAddress\":\"9 New Road\",\"PhoneNo\":\"08032222222\",\"Email\":\"new@localhost\",\"LgaId\":3}}}}");
                Assert.Contains("Payer record updated successfully.", saved);
            }
            var row = TestDb.Select("SELECT AgentName, PresentAddress, LgaID FROM MappedPayer WHERE AgentUTIN = @u", ("@u", payer.Utin)).Rows[0];
            Assert.Equal(newName, row["AgentName"]);
            Assert.Equal("9 New Road", row["PresentAddress"]);
            Assert.Equal(3, row["LgaID"]);
            // The new name is also copied into the payer's setup row.
            Assert.Equal(newName, PayerData.Setup(setup)["AgentName"]);
        }

        [Fact]
        public void AMappedPayerTakesTheRegistrysDetails()
        {
            var registered = PayerData.NewRegistryPayer(NewBusinessType());
            // The mapping starts with AgentID 42 and an old name under the registry payer's UTIN,
            // so the new name and address can only come from the registry.
            var payer = new PayerData.Payer { AgentId = 42, Utin = registered.Utin, Name = "OLD NAME" };
            PayerData.Map(payer, 2);
            using (var site = SignedIn())
            {
                site.Get("ViewAbsorbPayer");
                var answer = site.CallPageMethod(PageMethods, "GetPayerDetailsFromRegistrationUpdateLocal", $"{{\"agentUtin\":\"{payer.Utin}\"}}");
                Assert.Contains("Payer updated with the central registration details.", answer);
                // A UTIN the registry does not hold is reported as not found, and nothing is
                // changed.
                Assert.Contains("Payer not found at the central registry.",
                    site.CallPageMethod(PageMethods, "GetPayerDetailsFromRegistrationUpdateLocal", "{\"agentUtin\":\"0000000000\"}"));
            }
            var row = TestDb.Select("SELECT AgentName, PresentAddress FROM MappedPayer WHERE AgentUTIN = @u", ("@u", payer.Utin)).Rows[0];
            Assert.Equal(registered.Name, row["AgentName"]);
            Assert.Equal("5 Registry Road", row["PresentAddress"]);
        }

        [Fact]
        public void DelistingRemovesAnUnassessedPayerAndRequestsTheReversalOfAnAssessedOnesAssessments()
        {
            var unassessed = PayerData.NewPayer(2);
            var assessed = PayerData.NewPayer(2);
            var setup = PayerData.NewSetup(assessed, PayerData.NewRate(2, 100m), 2, true);
            // One payer has an approved assessment against its setup; the other has neither setup
            // nor assessment.
            PayerData.NewAssessment(assessed, setup, 2, 100m);
            using (var site = SignedIn())
            {
                site.Get("ViewAbsorbPayer");
                // The method's agentUtin field is given the payer's AgentId here.
                Assert.Contains("Payer record delisted successfully.", site.CallPageMethod(PageMethods, "GetPayerDetailsLocallyProcess", $"{{\"agentUtin\":\"{unassessed.AgentId}\"}}"));
                // For the assessed payer, the reply counts the assessments sent for reversal
                // instead of delisting the payer.
                Assert.Contains("1 assessment(s) requested, awaiting approval.", site.CallPageMethod(PageMethods, "GetPayerDetailsLocallyProcess", $"{{\"agentUtin\":\"{assessed.AgentId}\"}}"));
            }
            // The unassessed payer's mapping is flagged as deleted, not removed; the assessed
            // payer stays mapped while its repository carries a reversal request.
            Assert.Equal(true, TestDb.Scalar("SELECT IsDeleted FROM MappedPayer WHERE AgentUTIN = @u", ("@u", unassessed.Utin)));
            Assert.Equal(true, TestDb.Scalar("SELECT ReversalRequest FROM AssessRepository WHERE AgentUTIN = @u", ("@u", assessed.Utin)));
            Assert.Equal(false, TestDb.Scalar("SELECT IsDeleted FROM MappedPayer WHERE AgentUTIN = @u", ("@u", assessed.Utin)));
        }

        [Fact]
        public void RegisteredPayersAreMappedToTheAgency()
        {
            // Both payers are registered but unmapped, so the mapping page lists them.
            var first = PayerData.NewPayer(null);
            var second = PayerData.NewPayer(null);
            using (var site = SignedIn())
            {
                var page = site.Get("Tiers/MappedPayer.aspx");
                // Posting with nothing ticked is refused; the next post starts again from the
                // original page, not from the refused one.
                var refused = site.Post(page, "BtnMap");
                Assert.Equal("Please make a valid selection.", refused.Text("LblMsg"));

                // Each box's name is its row's repeater prefix plus cbSelect, and a ticked
                // checkbox posts "on".
                page = site.Post(page, "BtnMap", new Dictionary<string, string>
                {
                    [PayerData.ItemPrefix(page, first.Utin) + "cbSelect"] = "on",
                    [PayerData.ItemPrefix(page, second.Utin) + "cbSelect"] = "on"
                });
                Assert.Equal("Payer mapped successfully.", page.Text("LblGudMsg"));
            }
            foreach (var payer in new[] { first, second })
            {
                // The new mappings keep the payer's own AgentID and belong to agency 1, the
                // signed-in user's agency.
                Assert.Equal(payer.AgentId, Convert.ToInt64(TestDb.Scalar("SELECT AgentID FROM MappedPayer WHERE AgentUTIN = @u AND MinID = 1", ("@u", payer.Utin))));
            }
        }

        [Fact]
        public void ThePayerProfileRouteShowsTheProfilePage()
        {
            using (var site = SignedIn())
            {
                // The route serves the profile page, recognised by its UTIN textbox.
                var page = site.Get("PayerProfile");
                Assert.Equal(200, page.Status);
                Assert.Contains("name=\"TxtJtbUtin\"", page.Html);
            }
        }

        [Fact]
        public void PayersNotYetAssessedByEveryAgencyTheyAreMappedToAreListedFromTheOnlineService()
        {
            // These UTINs run from 4000000001 upwards, apart from PayerData's ranges.
            var utin = (4000000000L + new Random().Next(1, 999999999)).ToString();
            var year = DateTime.Now.Year.ToString();
            // The payer is mapped to two ministry codes in the online service's tables but has an
            // approved item with only one of them, which gives 2 required and 1 assessed.
            TestDb.Execute("INSERT INTO CMBS_Service.MappedPayer (AgentUtin, MinCode, AgentName) VALUES (@u, '101', 'X'), (@u, '102', 'X')", ("@u", utin));
            TestDb.Execute(@"INSERT INTO CMBS_Service.Assessment_Items (ItemRefNo, AssReposRefNo, MinCode, MerchantCode, TaxYear, AgentUTIN, TotalLiabilities, IsApproved)
                VALUES (@r, @r, '101', '1', @y, @u, 100, 1)", ("@r", "IT" + utin), ("@y", year), ("@u", utin));
            using (var site = SignedIn())
            {
                var page = site.Get("PayerAwaitingAssessments");
                // The page embeds the progress endpoint and a null agency; the same URL, with the
                // year and null appended, is then called directly.
                Assert.Contains("http://127.0.0.1:5080/api/AssessmentInProgress/1/", page.Html);
                Assert.Contains("var agency = 'null';", page.Html);
                var progress = site.Get($"http://127.0.0.1:5080/api/AssessmentInProgress/1/{year}/null").Html;
                // The whole JSON fragment, field order included, must appear in the reply.
                Assert.Contains($"\"PayerUtin\":\"{utin}\",\"TaxYear\":\"{year}\",\"RequiredMdaNos\":2,\"AssessedMdaNos\":1,\"AssessedStatus\":0", progress);
            }
        }

        [Fact]
        public void PayersWithApprovedSetupsAndNoAssessmentThisYearAwaitAssessment()
        {
            // Both payers share one rate; only the second gets an assessment this year.
            var rate = PayerData.NewRate(2, 100m);
            var waiting = PayerData.NewPayer(2);
            var assessed = PayerData.NewPayer(2);
            PayerData.NewSetup(waiting, rate, 2, true);
            PayerData.NewAssessment(assessed, PayerData.NewSetup(assessed, rate, 2, true), 2, 100m);
            using (var site = SignedIn())
            {
                var page = site.Get("AwaitingPayer");
                // The board picks agency 2 in DdlHarministry through a postback before the list
                // shows that agency's payers.
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlHarministry"] = "2" }, "DdlHarministry");
                Assert.Contains(waiting.Utin, page.Html);
                Assert.DoesNotContain(assessed.Utin, page.Html);
            }
        }

        [Fact]
        public void DisabledPayersAreListedWithTheReason()
        {
            var payer = PayerData.NewPayer(2);
            var setup = PayerData.NewSetup(payer, PayerData.NewRate(2, 100m), 2, true);
            // The setup is disabled directly in the table, with the reason the page must show.
            TestDb.Execute("UPDATE RevenuePayerSetup SET Disabled = 1, ReversalComment = 'Relocated out of state', LastModifiedBy = 'admin' WHERE RevPayerID = @id", ("@id", setup));
            using (var site = SignedIn())
            {
                var page = site.Get("DisabledPayers");
                page = site.Post(page, null, new Dictionary<string, string> { ["DdlHarministry"] = "2" }, "DdlHarministry");
                Assert.Contains(payer.Utin, page.Html);
                Assert.Contains("Relocated out of state", page.Html);
            }
        }
    }
}
