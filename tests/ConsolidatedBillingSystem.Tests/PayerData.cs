/*
 * Builds test data by writing rows straight into the database with parameterized SQL: revenue
 * rates, payers, their mapping to an agency, payer setups, assessments and agency users. Inserts
 * whose new key is needed go through Insert, which returns that key so the next insert can refer
 * to it. Keys must be passed on in order: NewRate and NewPayer first, then NewSetup with their
 * results, then NewAssessment with the setup's key. Names and references come from Unique, so each
 * test can find its own rows among other tests' rows. LinkTarget and ItemPrefix read postback
 * targets and control name prefixes out of a page's HTML so the tests can post back.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Payers, approved rates, payer setups and assessments put straight into the database, as the rate, payer
    /// creation and assessment pages would leave them, for the payer setup and payer list tests.
    /// </summary>
    internal static class PayerData
    {
        /// <summary>
        /// Keys and names of the rows NewRate creates, which NewSetup copies into a payer setup;
        /// the key of the RevenueCatTypeSetupDetails row is not kept here.
        /// </summary>
        public sealed class Rate
        {
            public long RevenueId, CategoryId, CategTypeId, RevdespId, LocationId, RevLocId;
            public string RevenueName, CategoryName, CategoryType, LocationName;
            public decimal Amount;
        }

        /// <summary>
        /// A payer's key, tax number and name, as NewPayer, NewRegistryPayer or a test sets them;
        /// NewRegistryPayer leaves AgentId at zero.
        /// </summary>
        public sealed class Payer
        {
            public long AgentId;
            public string Utin, Name;
        }

        /// <summary>
        /// Appends a space and the first eight hex digits of a new GUID, so "Levy" becomes "Levy "
        /// plus eight random hex characters; callers that need no spaces strip the space, and
        /// NewPayer upper-cases the result.
        /// </summary>
        public static string Unique(string prefix) => prefix + " " + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>A revenue head of the agency with one approved annual rate: category, sub-category and an amount at a location.</summary>
        public static Rate NewRate(int minId, decimal amount)
        {
            // Every name is unique, so a test can pick out this rate's rows on pages that also
            // list other tests' data.
            var rate = new Rate { RevenueName = Unique("Levy"), CategoryName = Unique("Shops"), CategoryType = Unique("Small"), LocationName = Unique("Market"), Amount = amount };
            // Each insert takes the keys of the rows before it, so the order is fixed: revenue,
            // category, category type, description, category-type setup, location, and last the
            // amount at the location.
            rate.RevenueId = Insert("INSERT INTO RevenueName (RevenueCode, RevenueName, MinID) VALUES ('LV', @n, @m)", ("@n", rate.RevenueName), ("@m", minId));
            rate.CategoryId = Insert("INSERT INTO RevenueCategorySetup (CategoryName, RevenueID, MinID, InstitutionCode) VALUES (@n, @r, @m, 1)",
                ("@n", rate.CategoryName), ("@r", rate.RevenueId), ("@m", minId));
            rate.CategTypeId = Insert("INSERT INTO RevenueCategrpDetails (CategoryGrpName, CategoryID, RevenueID, MinID, InstitutionCode) VALUES (@n, @c, @r, @m, 1)",
                ("@n", rate.CategoryType), ("@c", rate.CategoryId), ("@r", rate.RevenueId), ("@m", minId));
            // The description row is approved and uses the revenue name as its alias.
            rate.RevdespId = Insert("INSERT INTO RevenueSetUpDescription (RevenueID, Alias, FrequencyID, MinID, InstitutionCode, IsApproved) VALUES (@r, @n, 2, @m, 1, 1)",
                ("@r", rate.RevenueId), ("@n", rate.RevenueName), ("@m", minId));
            // This row's key is used only by the location setup below and is not returned in the
            // Rate.
            var catType = Insert(@"INSERT INTO RevenueCatTypeSetupDetails (RevdespID, RevenueID, CategoryID, CategoryName, CategTypeID, CategoryType, MinID, InstitutionCode)
                VALUES (@d, @r, @c, @cn, @t, @tn, @m, 1)",
                ("@d", rate.RevdespId), ("@r", rate.RevenueId), ("@c", rate.CategoryId), ("@cn", rate.CategoryName), ("@t", rate.CategTypeId), ("@tn", rate.CategoryType), ("@m", minId));
            rate.LocationId = Insert("INSERT INTO RevenueLocation (LocationName, RevenueID, RevenueName, MinID, InstitutionCode, IsApproved) VALUES (@n, @r, @rn, @m, 1, 1)",
                ("@n", rate.LocationName), ("@r", rate.RevenueId), ("@rn", rate.RevenueName), ("@m", minId));
            // RevLocId identifies the approved amount itself; NewSetup stores it in the payer
            // setup together with the amount.
            rate.RevLocId = Insert(@"INSERT INTO RevenueLocationSetupDetails (RevdespID, RevCatTypeID, RevenueID, CategoryID, CategTypeID, LocationID, Amount, MinID, InstitutionCode, IsApproved)
                VALUES (@d, @ct, @r, @c, @t, @l, @a, @m, 1, 1)",
                ("@d", rate.RevdespId), ("@ct", catType), ("@r", rate.RevenueId), ("@c", rate.CategoryId), ("@t", rate.CategTypeId), ("@l", rate.LocationId), ("@a", amount), ("@m", minId));
            return rate;
        }

        /// <summary>A registered payer with a random AgentID (as the registration pages give), mapped to the agency if one is given.</summary>
        public static Payer NewPayer(int? minId, string name = null)
        {
            // AgentID masks the low eight bytes of a GUID with 0x0FFFFFFFFFFFFFFF, which clears
            // the top four bits so the key is never negative; the UTIN falls between 2000000001
            // and 2999999998, apart from NewRegistryPayer's 3000000001 to 3999999998.
            var payer = new Payer
            {
                AgentId = BitConverter.ToInt64(Guid.NewGuid().ToByteArray(), 0) & 0x0FFFFFFFFFFFFFFF,
                Utin = (2000000000L + new Random().Next(1, 999999999)).ToString(),
                Name = name ?? Unique("Payer").ToUpperInvariant()
            };
            // The address, phone, LGA, institution and merchant code are the same for every payer;
            // only the key, UTIN and name differ.
            TestDb.Execute(@"INSERT INTO Payer (AgentID, AgentUTIN, AgentName, PresentAddress, PhoneNO, Email, LgaID, InstitutionCode, MerchantCode)
                VALUES (@id, @u, @n, '1 Test Street', '08030000000', 'payer@localhost', 1, 1, '2501')", ("@id", payer.AgentId), ("@u", payer.Utin), ("@n", payer.Name));
            // With a null agency the payer is only registered and stays unmapped, so a test can
            // map it through the mapping page itself.
            if (minId != null)
            {
                Map(payer, minId.Value);
            }
            return payer;
        }

        /// <summary>A payer registered at the central registry (the registration service's own database), of the business type.</summary>
        public static Payer NewRegistryPayer(int businessTypeId)
        {
            // The row goes into the registration service's schema (CMBS_Service), not this app's
            // Payer table, so the app sees the payer only through the registry.
            var payer = new Payer { Utin = (3000000000L + new Random().Next(1, 999999999)).ToString(), Name = Unique("Registry").ToUpperInvariant() };
            // The business type is sent as text; the absorb tests link it to agencies through
            // CategoryDetailsMap.
            TestDb.Execute(@"INSERT INTO CMBS_Service.Registration (TaxAgentTIN, OrganizationName, PayerType, Address, Phone, Email, LgaID, LgaName,
                    BusinessTypeID, BusinessTypeName, MerchantCode, InstitutionCode, AppName)
                VALUES (@u, @n, 'Organization', '5 Registry Road', '08031111111', 'registry@localhost', 2, 'North', @b, 'Trading', '2501', 1, 'CMBS')",
                ("@u", payer.Utin), ("@n", payer.Name), ("@b", businessTypeId.ToString()));
            return payer;
        }

        /// <summary>A user of the agency (not the board), signing in with the administrator's password; returns the user name.</summary>
        public static string NewAgencyUser(int minId)
        {
            // The space that Unique adds is removed from the user name.
            var userName = Unique("officer").Replace(" ", "");
            // Copies the password and VCode of the user with UserID 1, so the new user signs in
            // with that user's password, and takes MinName from the join. If no Ministry row has
            // the given MinID, the SELECT yields no row and no user is inserted, but the name is
            // still returned.
            TestDb.Execute(@"INSERT INTO UsersInformation (UserName, Password, VCode, FirstName, LastName, Email, MinID, MinName, StateName, InstitutionCode,
                    UserLevelID, ActivationCode, IsEnabled, IsAccountActivated, AccountActivatedDate, EnabledDate, MaxAppConstant, IsApproved, MaxApprovedCount,
                    ApprovalCount, CreatedBy, CreatedByID)
                SELECT @n, u.Password, u.VCode, 'Agency', 'Officer', 'officer@localhost', m.MinID, m.MinName, u.StateName, u.InstitutionCode,
                    3, UUID(), 1, 1, NOW(), NOW(), 1, 1, 1, 1, 'admin', 1
                FROM UsersInformation u JOIN Ministry m ON m.MinID = @m WHERE u.UserID = 1", ("@n", userName), ("@m", minId));
            return userName;
        }

        /// <summary>
        /// Writes the payer into MappedPayer for the agency under the payer's own key, UTIN and
        /// name, and returns the new mapping row's key.
        /// </summary>
        public static long Map(Payer payer, int minId)
        {
            return Insert(@"INSERT INTO MappedPayer (AgentID, AgentUTIN, AgentName, PresentAddress, PhoneNO, Email, LgaID, MinID, InstitutionCode, MerchantCode, Mappedby, MappedbyID)
                VALUES (@id, @u, @n, '1 Test Street', '08030000000', 'payer@localhost', 1, @m, 1, '2501', 'admin', 1)",
                ("@id", payer.AgentId), ("@u", payer.Utin), ("@n", payer.Name), ("@m", minId));
        }

        /// <summary>A setup of the payer for the rate, as AssPayerSetUp saves it: awaiting approval, or approved.</summary>
        public static long NewSetup(Payer payer, Rate rate, int minId, bool approved, decimal unpaid = 0, int maxApprovals = 1)
        {
            // Total is Amount plus the unpaid liabilities: a rate of 100 with 50 unpaid stores
            // 100, 50 and 150. An approved setup gets Action "Approved" and ApprovalCount equal to
            // maxApprovals; an unapproved one gets a null Action and a count of 0. TaxYearID is
            // the largest id among the current calendar year's TaxYear rows.
            return Insert(@"INSERT INTO RevenuePayerSetup (AgentID, AgentUTIN, AgentName, RevenueID, RevenueName, Alias, RevdespID, CategoryID, CategoryName,
                    CategTypeID, CategoryType, LocationID, Location, RevLocID, RevLocAddress, FileNumber, Quantity, OriginalAmt, Amount, Total, UnpaidLiabilities,
                    TaxYearID, TaxYear, ModuleID, MinID, InstitutionCode, Action, IsApproved, MaxApprovedCount, ApprovalCount, Createdby, CreatedByID)
                VALUES (@id, @u, @n, @r, @rn, @rn, @d, @c, @cn, @t, @tn, @l, @ln, @rl, '1 Test Street', 'F-1', 1, @a, @a, @a + @un, @un,
                    (SELECT MAX(TaxYearID) FROM TaxYear WHERE Year = YEAR(NOW())), YEAR(NOW()), 3, @m, 1, @act, @ok, @max, @cnt, 'officer', 7)",
                ("@id", payer.AgentId), ("@u", payer.Utin), ("@n", payer.Name), ("@r", rate.RevenueId), ("@rn", rate.RevenueName), ("@d", rate.RevdespId),
                ("@c", rate.CategoryId), ("@cn", rate.CategoryName), ("@t", rate.CategTypeId), ("@tn", rate.CategoryType), ("@l", rate.LocationId),
                ("@ln", rate.LocationName), ("@rl", rate.RevLocId), ("@a", rate.Amount), ("@un", unpaid), ("@m", minId),
                ("@act", approved ? "Approved" : null), ("@ok", approved), ("@max", maxApprovals), ("@cnt", approved ? maxApprovals : 0));
        }

        /// <summary>An approved assessment of the payer by the agency with one unpaid line for the setup; returns the line's id.</summary>
        public static long NewAssessment(Payer payer, long revPayerId, int minId, decimal amount, decimal unpaid = 0, string revenueRefNo = null)
        {
            // The space is removed from the repository reference; the repository is approved, and
            // its Total is amount plus unpaid, as on the line below.
            var refNo = Unique("AS").Replace(" ", "");
            var repos = Insert(@"INSERT INTO AssessRepository (AssReposRefNo, TaxYearID, TaxYear, AgentID, AgentUTIN, AgentName, MinID, InstitutionCode, TotalAmount, UnpaidLiabilities, Total, IsApproved)
                VALUES (@ref, (SELECT MAX(TaxYearID) FROM TaxYear WHERE Year = YEAR(NOW())), YEAR(NOW()), @id, @u, @n, @m, 1, @a, @un, @a + @un, 1)",
                ("@ref", refNo), ("@id", payer.AgentId), ("@u", payer.Utin), ("@n", payer.Name), ("@m", minId), ("@a", amount), ("@un", unpaid));
            // The single line shares the repository's key and reference.
            return AddLine(payer, repos, refNo, revPayerId, minId, amount, unpaid, revenueRefNo);
        }

        public static long AddLine(Payer payer, long reposId, string refNo, long revPayerId, int minId, decimal amount, decimal unpaid, string revenueRefNo = null)
        {
            // Nothing is paid yet: AmountPaid is 0 and the outstanding amount equals
            // Total_Liabilities, which is amount plus unpaid. Without a revenueRefNo, a unique one
            // with no spaces is made.
            return Insert(@"INSERT INTO PayerAssessDetails (AssReposID, AssReposRefNo, AgentID, AgentUTIN, AgentName, RevPayerID, RevenueName, RevenueRefNo, TaxYear, MinID, InstitutionCode,
                    Amount, UnpaidLiabilities, Total_Liabilities, AmountPaid, OutStandingLiabilities, IsApproved)
                VALUES (@r, @ref, @id, @u, @n, @rp, 'Levy', @rr, YEAR(NOW()), @m, 1, @a, @un, @a + @un, 0, @a + @un, 1)",
                ("@r", reposId), ("@ref", refNo), ("@id", payer.AgentId), ("@u", payer.Utin), ("@n", payer.Name), ("@rp", revPayerId),
                ("@rr", revenueRefNo ?? Unique("RV").Replace(" ", "")), ("@m", minId), ("@a", amount), ("@un", unpaid));
        }

        /// <summary>
        /// Reads the whole setup row by its key; Rows[0] throws when no row matches.
        /// </summary>
        public static DataRow Setup(long revPayerId) =>
            TestDb.Select("SELECT * FROM RevenuePayerSetup WHERE RevPayerID = @id", ("@id", revPayerId)).Rows[0];

        /// <summary>The event target of the first link in the page whose id ends with the name and whose row shows the text.</summary>
        public static string LinkTarget(SitePage page, string linkId, string rowText)
        {
            // Only rows written exactly as <tr> are considered, and the first one that contains
            // the text is used; First throws when none does.
            var row = Regex.Matches(page.Html, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().First(m => m.Value.Contains(rowText)).Value;
            // The target is matched both with the apostrophe HTML-encoded as &#39; and with a
            // plain apostrophe. Group 0 is the whole match, so it is skipped and whichever
            // alternative matched is returned; when neither matched, First throws. linkId goes
            // into the pattern unescaped and must end the target.
            return Regex.Match(row, "__doPostBack\\(&#39;([^&]*" + linkId + ")&#39;|__doPostBack\\('([^']*" + linkId + ")'").Groups.Cast<Group>().Skip(1).First(g => g.Success).Value;
        }

        /// <summary>The name prefix of the repeater item (its ticked box and reason) of the row that shows the text, e.g. "rpt$ctl01$".</summary>
        public static string ItemPrefix(SitePage page, string rowText)
        {
            // The row must also hold a cbSelect box, so rows that only mention the text without an
            // item checkbox are passed over.
            var row = Regex.Matches(page.Html, "<tr>(.*?)</tr>", RegexOptions.Singleline).Cast<Match>().First(m => m.Value.Contains(rowText) && m.Value.Contains("cbSelect")).Value;
            // The greedy character class before the escaped dollar captures the name up to and
            // including the last dollar sign before cbSelect.
            return Regex.Match(row, "name=\"([^\"]*\\$)cbSelect\"").Groups[1].Value;
        }

        /// <summary>
        /// The LAST_INSERT_ID query runs in the same command as the insert, so it returns the key
        /// that insert generated; Convert.ToInt64 accepts whatever numeric type the driver returns.
        /// </summary>
        private static long Insert(string sql, params (string, object)[] parameters) =>
            Convert.ToInt64(TestDb.Scalar(sql + "; SELECT LAST_INSERT_ID();", parameters));
    }
}
