using System.Text.Json;

namespace RemoteServices;

/// <summary>
/// The central online service (appSettings ZaldetorWebUrl, paths under "/"). The app posts to it the
/// approved and reversed assessment items (api/Assessment), the payers mapped to agencies
/// (api/MappedPayer) and the demand notices it generates (api/Harmonized); the report pages read
/// back from what it holds, with the amounts paid worked out from the collection payments (views
/// VwItem, VwAssessment, VwNotice in Database/CMBS_Service/Views).
///
/// Path segments: {inst} is the institution code (the items' MerchantCode), {year} the tax year,
/// {min} an agency's ministry code (empty, 0 or "null": every agency), {utin} a payer's UTIN.
/// Which items an answer covers follows the endpoint's name: names with "Harm" count the items that
/// are in a demand notice, the others every live item (approved, not reversed). An assessment is
/// unpaid when nothing is paid on it, partially paid when less than its total, fully paid otherwise.
/// Rows carry HarmonizedDl's field names (AgentUtin, TotalLiabilities, AmountPaid,
/// OutStandingLiabilities, RecordCount, AmountPaidCount, ...).
/// </summary>
public static class Online
{
    private const string Sums =
        "COUNT(*) AS RecordCount, SUM(AmountPaid > 0) AS AmountPaidCount, SUM(AssessAmount) AS AssessAmount, " +
        "SUM(TotalLiabilities) AS TotalLiabilities, SUM(TotalLiabilities) AS Total_Liabilities, " +
        "SUM(AmountPaid) AS AmountPaid, SUM(OutStandingLiabilities) AS OutStandingLiabilities";

    private const string PayerColumns =
        "AgentUtin, MAX(AgentName) AS AgentName, MAX(PresentAddress) AS PresentAddress, MAX(Telephone) AS Telephone, " +
        "MAX(Salutation) AS Salutation, MAX(MerchantCode) AS MerchantCode, MAX(TaxYear) AS TaxYear, " +
        "MAX(HarmId) AS HarmId, MAX(HAssRefNo) AS HAssRefNo, MAX(LgaId) AS LgaId, MAX(LgaName) AS LgaName, " +
        "COUNT(DISTINCT MinCode) AS AvailableAsstm";

    private const string MinistryColumns =
        "MinCode, MAX(MinName) AS MinName, MAX(MerchantCode) AS MerchantCode, MAX(TaxYear) AS TaxYear";

    public static void Map(WebApplication app)
    {
        MapPosts(app);
        MapAwaitingNotices(app);
        MapNotices(app);
        MapPayerSummaries(app);
        MapAssessmentReports(app);
        MapDashboard(app);

        // LocalGovtReport, ViewHarmReport, ViewAbsorbPayer, EditUpdatePayerDetails: the state's local governments.
        app.MapGet("api/BindLocalGovt/{inst}", (string inst, Db db) =>
            db.Query("SELECT LgaId, LgaName FROM LocalGovt WHERE InstitutionCode = @inst ORDER BY LgaName", new { inst }));
    }

    // ---- What the app posts -------------------------------------------------------------------

    private static void MapPosts(WebApplication app)
    {
        // ServiceScheduler (approved and reversed items), UploadAssessments: keeps the item under its ItemRefNo.
        app.MapPost("api/Assessment", (AssessmentItem item, Db db) =>
        {
            if (string.IsNullOrWhiteSpace(item.ItemRefNo) || string.IsNullOrWhiteSpace(item.MerchantCode) ||
                string.IsNullOrWhiteSpace(item.TaxYear) || string.IsNullOrWhiteSpace(item.AgentUtin))
            {
                return Api.Message(-1, "ItemRefNo, MerchantCode, TaxYear and AgentUtin are required");
            }

            var total = item.TotalLiabilities != 0 ? item.TotalLiabilities : item.AssessAmount + item.UnpaidLiabilities;
            db.Execute(@"
                INSERT INTO Assessment_Items (ItemRefNo, AssReposRefNo, OverRideRevenueRefNo, LevyName, RevenueCode, RevenueName,
                    CategoryName, CategoryType, MinCode, MinName, MerchantCode, TaxYear, AgentUTIN, AgentName, Salutation,
                    PresentAddress, PhoneNumber, RevLocAddress, AsstLocation, AssessAmount, UnpaidLiabilities, TotalLiabilities,
                    AmountPaid, SignatureSettings, IsNonAnnual, IsApproved, ReversalComment, Createdby, DateCreated, DeletedBy,
                    DateDeleted, IsDeleted)
                VALUES (@ItemRefNo, @AssReposRefNo, @OverRideRevenueRefNo, @LevyName, @RevenueCode, @RevenueName,
                    @CategoryName, @CategoryType, @MinCode, @MinName, @MerchantCode, @TaxYear, @AgentUtin, @AgentName, @Salutation,
                    @PresentAddress, @PhoneNumber, @RevLocAddress, @AsstLocation, @AssessAmount, @UnpaidLiabilities, @Total,
                    @AmountPaid, @SignatureSettings, @IsNonAnnual, 1, @ReversalComment, @Createdby, @DateCreated, @DeletedBy,
                    @DateDeleted, @IsDeleted)
                ON DUPLICATE KEY UPDATE AssReposRefNo = VALUES(AssReposRefNo), OverRideRevenueRefNo = VALUES(OverRideRevenueRefNo),
                    LevyName = VALUES(LevyName), RevenueCode = VALUES(RevenueCode), RevenueName = VALUES(RevenueName),
                    CategoryName = VALUES(CategoryName), CategoryType = VALUES(CategoryType), MinCode = VALUES(MinCode),
                    MinName = VALUES(MinName), MerchantCode = VALUES(MerchantCode), TaxYear = VALUES(TaxYear),
                    AgentUTIN = VALUES(AgentUTIN), AgentName = VALUES(AgentName), Salutation = VALUES(Salutation),
                    PresentAddress = VALUES(PresentAddress), PhoneNumber = VALUES(PhoneNumber), RevLocAddress = VALUES(RevLocAddress),
                    AsstLocation = VALUES(AsstLocation), AssessAmount = VALUES(AssessAmount),
                    UnpaidLiabilities = VALUES(UnpaidLiabilities), TotalLiabilities = VALUES(TotalLiabilities),
                    AmountPaid = VALUES(AmountPaid), SignatureSettings = VALUES(SignatureSettings), IsNonAnnual = VALUES(IsNonAnnual),
                    IsApproved = 1, ReversalComment = VALUES(ReversalComment), DeletedBy = VALUES(DeletedBy),
                    DateDeleted = VALUES(DateDeleted), IsDeleted = VALUES(IsDeleted)",
                new
                {
                    item.ItemRefNo, item.AssReposRefNo, item.OverRideRevenueRefNo, item.LevyName, item.RevenueCode, item.RevenueName,
                    item.CategoryName, item.CategoryType, item.MinCode, item.MinName, item.MerchantCode, item.TaxYear, item.AgentUtin,
                    item.AgentName, item.Salutation, item.PresentAddress, item.PhoneNumber, item.RevLocAddress, item.AsstLocation,
                    item.AssessAmount, item.UnpaidLiabilities, Total = total, item.AmountPaid,
                    SignatureSettings = item.SignatureSettings ? 1 : 0, item.IsNonAnnual, item.ReversalComment, item.Createdby,
                    DateCreated = item.DateCreated is { Year: > 1900 } created ? created : DateTime.Now,
                    item.DeletedBy, DateDeleted = item.IsDeleted ? item.DateDeleted ?? DateTime.Now : (DateTime?)null, item.IsDeleted
                });
            return Api.Message(1, item.IsDeleted ? $"Assessment item {item.ItemRefNo} reversed" : $"Assessment item {item.ItemRefNo} saved");
        });

        // ServiceScheduler.PushSelectMappedPayerOnline: one row per payer and agency, updated when posted again.
        app.MapPost("api/MappedPayer", (MappedPayer payer, Db db) =>
        {
            if (string.IsNullOrWhiteSpace(payer.AgentUtin) || string.IsNullOrWhiteSpace(payer.MinCode))
            {
                return Api.Message(-1, "AgentUtin and MinCode are required");
            }

            db.Execute(@"
                INSERT INTO MappedPayer (AppMappedPayerId, AgentUtin, MinCode, AgentID, AgentName, Salutation, PresentAddress, PhoneNo,
                    Email, Coybustypecode, LgaId, MerchantCode, ReasonForRequest)
                VALUES (@MappedPayerId, @AgentUtin, @MinCode, @AgentID, @AgentName, @Salutation, @PresentAddress, @PhoneNo,
                    @Email, @Coybustypecode, @LgaId, @MerchantCode, @ReasonForRequest)
                ON DUPLICATE KEY UPDATE AppMappedPayerId = VALUES(AppMappedPayerId), AgentID = VALUES(AgentID),
                    AgentName = VALUES(AgentName), Salutation = VALUES(Salutation), PresentAddress = VALUES(PresentAddress),
                    PhoneNo = VALUES(PhoneNo), Email = VALUES(Email), Coybustypecode = VALUES(Coybustypecode), LgaId = VALUES(LgaId),
                    MerchantCode = VALUES(MerchantCode), ReasonForRequest = VALUES(ReasonForRequest), DateModified = NOW()",
                new
                {
                    payer.MappedPayerId, payer.AgentUtin, payer.MinCode, payer.AgentID, payer.AgentName, payer.Salutation,
                    payer.PresentAddress, payer.PhoneNo, payer.Email, payer.Coybustypecode, payer.LgaId, payer.MerchantCode,
                    payer.ReasonForRequest
                });
            return Api.Message(1, $"Payer {payer.AgentUtin} mapped to agency {payer.MinCode}");
        });

        // ServiceScheduler.DeleteEditedPayerOnlineByMinId: removes the payer's mapping to one agency. The app sends the
        // agency's MinID, which it never posts with the mappings (they carry MinCode), so MinID is turned into the
        // MinistryCode by reading the app's own CMBS.Ministry table (read only).
        app.MapPost("api/DeleteEditedPayerOnlineByMinId", (PayerAgency body, Db db) =>
        {
            var minCode = db.Query("SELECT MinistryCode FROM CMBS.Ministry WHERE MinID = @MinId", new { body.MinId })
                .Select(row => Convert.ToString(row.GetValueOrDefault("MinistryCode"))).FirstOrDefault();
            if (string.IsNullOrEmpty(minCode))
            {
                return Api.Message(-1, $"Unknown agency {body.MinId}");
            }

            var removed = db.Execute("DELETE FROM MappedPayer WHERE AgentUtin = @AgentUtin AND MinCode = @minCode",
                new { body.AgentUtin, minCode });
            return Api.Message(1, removed > 0 ? $"Payer {body.AgentUtin} delisted from agency {minCode}"
                : $"Payer {body.AgentUtin} was not listed for agency {minCode}");
        });

        // ViewAbsorbPayer.DeleteEditedPayerOnline: GET shows the payer as listed online, POST (body: the UTIN as a
        // JSON string) removes all its mappings.
        app.MapGet("api/DeleteEditedPayerOnline/{utin}", (string utin, Db db) =>
        {
            var payer = db.Query(@"SELECT AgentUtin, MAX(AgentName) AS AgentName, MAX(PresentAddress) AS PresentAddress,
                    MAX(PhoneNo) AS Telephone, MAX(LgaId) AS LgaId, COUNT(*) AS RecordCount
                FROM MappedPayer WHERE AgentUtin = @utin GROUP BY AgentUtin", new { utin }).FirstOrDefault();
            return payer == null ? Results.NotFound() : Results.Json(payer);
        });
        app.MapPost("api/DeleteEditedPayerOnline", (JsonElement body, Db db) =>
        {
            var utin = body.ValueKind == JsonValueKind.String ? body.GetString() : null;
            if (string.IsNullOrWhiteSpace(utin))
            {
                return Api.Message(-1, "The payer's UTIN is required");
            }

            var removed = db.Execute("DELETE FROM MappedPayer WHERE AgentUtin = @utin", new { utin });
            return removed > 0 ? Api.Message(1, $"Payer {utin} delisted") : Api.Message(-1, $"Payer {utin} is not listed");
        });

        // GenerateHarmOverride, GenerateManualHarmOverride (with AssReposRefNo: that assessment only), ViewAllHarmonized:
        // puts the payer's approved items of the tax year that are in no notice yet into a new demand notice.
        app.MapPost("api/Harmonized", (NoticeRequest notice, Db db) =>
        {
            if (string.IsNullOrWhiteSpace(notice.MerchantCode) || string.IsNullOrWhiteSpace(notice.TaxYear) ||
                string.IsNullOrWhiteSpace(notice.AgentUtin))
            {
                return Api.Message(-1, "MerchantCode, TaxYear and AgentUtin are required");
            }

            using var connection = db.Open();
            using var tx = connection.BeginTransaction();
            var pending = new Filter()
                .Add("MerchantCode = @inst", "inst", notice.MerchantCode)
                .Add("TaxYear = @year", "year", notice.TaxYear)
                .Add("AgentUTIN = @utin", "utin", notice.AgentUtin)
                .Add("HarmID IS NULL AND IsApproved = 1 AND IsDeleted = 0");
            if (!string.IsNullOrWhiteSpace(notice.AssReposRefNo)) pending.Add("AssReposRefNo = @assRef", "assRef", notice.AssReposRefNo);

            var items = Db.Query(connection, tx,
                $"SELECT COUNT(*) AS Items, MAX(AgentName) AS AgentName, MAX(PresentAddress) AS PresentAddress FROM Assessment_Items WHERE {pending} FOR UPDATE",
                pending.Args).Single();
            var count = Convert.ToInt32(items["Items"]);
            if (count == 0)
            {
                return Api.Message(-1, $"No approved assessment of payer {notice.AgentUtin} for {notice.TaxYear} is waiting for a demand notice");
            }

            Db.Execute(connection, tx, @"
                INSERT INTO HarmonizedNotice (InstitutionCode, StateCode, MerchantName, TaxYear, AgentUtin, AgentName, PresentAddress,
                    MinId, AssReposRefNo, HarmonizedAmount, Createdby)
                VALUES (@MerchantCode, @StateCode, @MerchantName, @TaxYear, @AgentUtin, @AgentName, @PresentAddress,
                    @MinId, @AssReposRefNo, @HarmonizedAmount, @Createdby)",
                new
                {
                    notice.MerchantCode, notice.StateCode, notice.MerchantName, notice.TaxYear, notice.AgentUtin,
                    AgentName = string.IsNullOrWhiteSpace(notice.AgentName) ? items.GetValueOrDefault("AgentName") : notice.AgentName,
                    PresentAddress = string.IsNullOrWhiteSpace(notice.PresentAddress) ? items.GetValueOrDefault("PresentAddress") : notice.PresentAddress,
                    notice.MinId, notice.AssReposRefNo, notice.HarmonizedAmount, notice.Createdby
                });
            var harmId = Convert.ToInt64(Db.Scalar(connection, tx, "SELECT LAST_INSERT_ID()"));
            var reference = $"HAR/{notice.MerchantCode}/{notice.TaxYear}/{harmId:D6}";
            Db.Execute(connection, tx, "UPDATE HarmonizedNotice SET HAssRefNo = @reference WHERE HarmID = @harmId", new { reference, harmId });
            pending.Args["harmId"] = harmId;
            pending.Args["reference"] = reference;
            Db.Execute(connection, tx, $"UPDATE Assessment_Items SET HarmID = @harmId, HAssRefNo = @reference WHERE {pending}", pending.Args);
            tx.Commit();
            return Api.Message(1, $"Demand notice {reference} generated for {count} assessment item(s)");
        });

        // PrintHarmonizedReport, ServiceScheduler.SetPrintedValueOnline: marks the notice printed, answers it.
        app.MapGet("api/SetHarmPrintedValue/{inst}/{harmId}", (string inst, string harmId, Db db) =>
        {
            db.Execute(@"UPDATE HarmonizedNotice SET OncePrinted = 1, PrintCount = PrintCount + 1, DatePrinted = COALESCE(DatePrinted, NOW())
                WHERE HarmID = @harmId AND InstitutionCode = @inst AND IsDeleted = 0", new { inst, harmId });
            return db.Query("SELECT * FROM VwNotice WHERE HarmId = @harmId AND MerchantCode = @inst", new { inst, harmId });
        });
    }

    // ---- Items waiting for a demand notice ------------------------------------------------------

    private static void MapAwaitingNotices(WebApplication app)
    {
        // GenerateHarmOverride, GenerateManualHarmOverride, ViewAllHarmonized: tax years with items in no notice yet.
        const string awaitingYears =
            "SELECT DISTINCT TaxYear FROM VwItem WHERE MerchantCode = @inst AND HarmId IS NULL ORDER BY TaxYear DESC";
        app.MapGet("api/SelectAssHarmGeneratedYear/{inst}", (string inst, Db db) => db.Query(awaitingYears, new { inst }));
        app.MapGet("api/yearsmapped/{inst}", (string inst, Db db) => db.Query(awaitingYears, new { inst }));

        // The payers waiting for a notice: one row each, with the agencies that assessed them (AvailableAsstm) and the
        // agencies they are mapped to (ExpectedMinsCount).
        app.MapGet("api/Harmonized/{year}/{inst}", (string year, string inst, Db db) => AwaitingPayers(db, inst, year));
        app.MapGet("api/Bindoverridepaya/{inst}/{year}", (string inst, string year, Db db) => AwaitingPayers(db, inst, year));
        app.MapGet("api/Bindoverridepayas/{inst}/{year}", (string inst, string year, Db db, HttpContext context) =>
            Api.Table(context, AwaitingPayers(db, inst, year)));
        // GenerateHarmOverride: one payer, the filters in the request headers PayerUtin, MerchantCode, TaxYear.
        app.MapGet("api/BindoverridepayaWithRequestHeaders", (HttpContext context, Db db) =>
            AwaitingPayers(db, Api.Header(context, "MerchantCode"), Api.Header(context, "TaxYear"), Api.Header(context, "PayerUtin") ?? ""));

        // GenerateManualHarmOverride: the assessments waiting for a notice, one row each.
        app.MapGet("api/Bindmanualoverridepaya/{inst}/{year}", (string inst, string year, Db db) =>
        {
            var filter = Filter.Scope(inst, year).Add("HarmId IS NULL");
            return db.Query($@"SELECT a.*, COALESCE(m.ExpectedMinsCount, 0) AS ExpectedMinsCount, p.AvailableAsstm
                FROM VwAssessment a
                JOIN (SELECT AgentUtin, COUNT(DISTINCT MinCode) AS AvailableAsstm FROM VwItem WHERE {filter} GROUP BY AgentUtin) p
                    ON p.AgentUtin = a.AgentUtin
                LEFT JOIN VwPayerMapping m ON m.AgentUtin = a.AgentUtin
                WHERE a.MerchantCode = @inst AND a.TaxYear = @year AND a.HarmId IS NULL
                ORDER BY a.AgentName, a.AssReposRefNo", filter.Args);
        });

        // PayerAsstNofifications (browser script): every payer assessed in the year, with its notice if it has one.
        app.MapGet("api/GetTaxAgentsHarmApprovedOrNot/{inst}/{year}", (string inst, string year, Db db, HttpContext context) =>
            Api.Table(context, Payers(db, "VwItem", Filter.Scope(inst, year), withMapping: true)));
    }

    private static List<Dictionary<string, object>> AwaitingPayers(Db db, string inst, string year, string utin = null) =>
        Payers(db, "VwItem", Filter.Scope(inst, year, utin: utin).Add("HarmId IS NULL"), withMapping: true);

    // ---- Demand notices ---------------------------------------------------------------------------

    private static void MapNotices(WebApplication app)
    {
        // Report pages' year lists: tax years with demand notices.
        app.MapGet("api/SelectHarmGeneratedYear/{inst}", (string inst, Db db) =>
            db.Query("SELECT DISTINCT TaxYear FROM HarmonizedNotice WHERE InstitutionCode = @inst AND IsDeleted = 0 ORDER BY TaxYear DESC", new { inst }));

        // The notices of the year, one row each (ViewHarmReport, DemandNoticesIssued, DemandNoticeFeedBacks,
        // PrintHarmonizedReportReprintView); the Ajax paths are the same for the pages' scripts (the last segment, the
        // user id, does not narrow them), the reprint one only the notices printed before.
        app.MapGet("api/DisplayHarmonizedGenerated/{inst}/{year}", (string inst, string year, Db db) => Notices(db, inst, year));
        app.MapGet("api/DisplayHarmonizedGeneratedAjax/{inst}/{year}/{user?}", (string inst, string year, Db db, HttpContext context) =>
            Api.Table(context, Notices(db, inst, year)));
        app.MapGet("api/DisplayHarmonizedGeneratedReprintNoticeAjax/{inst}/{year}/{user?}", (string inst, string year, Db db, HttpContext context) =>
            Api.Table(context, Notices(db, inst, year, printedOnly: true)));
        // Index1: the notices issued (printed).
        app.MapGet("api/DisplayHarmonizedGeneratedForDemandNoticeIssued/{inst}/{year}", (string inst, string year, Db db) =>
            Notices(db, inst, year, printedOnly: true));
        // LocalGovtReport, ViewHarmReport: the notices of payers of one local government (0: all).
        app.MapGet("api/DisplayHarmonizedGeneratedByLga/{inst}/{year}/{lga}", (string inst, string year, string lga, Db db) =>
            Notices(db, inst, year, lga: lga));
        app.MapGet("api/DisplayHarmonizedGeneratedAjaxBySelectedLgaId/{inst}/{year}/{lga?}", (string inst, string year, string lga, Db db, HttpContext context) =>
            Api.Table(context, Notices(db, inst, year, lga: lga)));

        // Index1: the notices holding the agency's items, with that agency's amounts.
        app.MapGet("api/DisplayHarmonizedGeneratedByMda/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
        {
            var filter = Filter.Scope(inst, year, min, harmonized: true);
            return db.Query($@"SELECT HarmId, MAX(HAssRefNo) AS HAssRefNo, MAX(AgentUtin) AS AgentUtin, MAX(AgentName) AS AgentName,
                    MAX(PresentAddress) AS PresentAddress, MAX(MerchantCode) AS MerchantCode, MAX(MerchantName) AS MerchantName,
                    MAX(TaxYear) AS TaxYear, MAX(MinCode) AS MinCode, MAX(MinName) AS MinName, MAX(OncePrinted) AS OncePrinted,
                    MAX(NoticeDate) AS DateCreated, {Sums}
                FROM VwItem WHERE {filter} GROUP BY HarmId ORDER BY HarmId", filter.Args);
        });

        // PrintHarmonizedReport, PrintHarmonizedReportPdf: the items of one notice, with the notice's reference, date and state.
        app.MapGet("api/DisplayDetailsHarmGenerated/{inst}/{harmId}/{year}", (string inst, string harmId, string year, Db db) =>
            db.Query(@"SELECT HarmId, HAssRefNo, ItemRefNo, AssReposRefNo, ParentAssRefNo, LevyName, RevenueCode, RevenueName,
                    CategoryName, CategoryType, MinCode, MinName, MerchantCode, MerchantName, StateCode, TaxYear, AgentUtin, AgentName,
                    Salutation, PresentAddress, Telephone, RevLocAddress, LocationName, SignatureSettings, IsNonAnnual, OncePrinted,
                    LgaId, LgaName, AssessAmount, UnpaidLiabilities, TotalLiabilities, Total_Liabilities, AmountPaid,
                    OutStandingLiabilities, Createdby, NoticeDate AS DateCreated
                FROM VwItem WHERE MerchantCode = @inst AND HarmId = @harmId AND TaxYear = @year ORDER BY MinName, ItemRefNo",
                new { inst, harmId, year }));

        // The counts the notice pages show, one row per OncePrinted value (printed first): AmountPaidCount is the
        // number of harmonized assessments with a payment (Paid) or with nothing paid (UnPaid). The 3-segment form
        // narrows to one agency (AllAssessmentsDetails, SumOfHarmPayer).
        app.MapGet("api/CountAsstHarmSumAmtPaid/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
            CountsByPrinted(db, Filter.Scope(inst, year, min, harmonized: true), "AmountPaid > 0"));
        app.MapGet("api/CountAsstHarmSumAmtUnPaid/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
            CountsByPrinted(db, Filter.Scope(inst, year, min, harmonized: true), "AmountPaid <= 0"));

        // The harmonized amounts per agency and OncePrinted value (the pages count agencies from it).
        app.MapGet("api/DisplaySumaryOfHarmGenerated/{inst}/{year}", (string inst, string year, Db db) =>
        {
            var filter = Filter.Scope(inst, year, harmonized: true);
            return db.Query($"SELECT {MinistryColumns}, OncePrinted, {Sums} FROM VwAssessment WHERE {filter} GROUP BY MinCode, OncePrinted ORDER BY MinName",
                filter.Args);
        });
        // The harmonized assessments, one row each with its notice's OncePrinted (the pages count assessments from it).
        app.MapGet("api/DisplaySumHarmEstimate/{inst}/{year}", (string inst, string year, Db db) =>
        {
            var filter = Filter.Scope(inst, year, harmonized: true);
            return db.Query($"SELECT * FROM VwAssessment WHERE {filter} ORDER BY AgentName, AssReposRefNo", filter.Args);
        });

        // SumOfHarmPayer: the payers with harmonized items of one agency; SumOfHarmDetails: one payer's items there.
        app.MapGet("api/DisplayHarmPayabyMinistry/{inst}/{year}/{min}", (string inst, string year, string min, Db db) =>
            Payers(db, "VwItem", Filter.Scope(inst, year, min, harmonized: true), extraColumns: "MAX(MinCode) AS MinCode, MAX(MinName) AS MinName"));
        app.MapGet("api/DisplaySumHarmAmtDetails/{inst}/{year}/{min}/{utin}", (string inst, string year, string min, string utin, Db db) =>
            Items(db, Filter.Scope(inst, year, min, utin, harmonized: true)));
        // SumOfHarmDetails: how many of those items have a payment (AmountPaidCount).
        app.MapGet("api/CountOfPayerPaymentHamSum/{inst}/{year}/{min}/{utin}", (string inst, string year, string min, string utin, Db db) =>
            Totals(db, "VwItem", Filter.Scope(inst, year, min, utin, harmonized: true)));
        // AllAssessmentsDetails, SumOfHarmPayer: how many harmonized assessments of the agency have a payment.
        app.MapGet("api/NoAsstHarmSumAmtPaidMinistry/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
            Totals(db, "VwAssessment", Filter.Scope(inst, year, min, harmonized: true)));
    }

    private static List<Dictionary<string, object>> Notices(Db db, string inst, string year, bool printedOnly = false, string lga = null)
    {
        var filter = new Filter().Add("MerchantCode = @inst", "inst", inst).Add("TaxYear = @year", "year", year);
        if (printedOnly) filter.Add("OncePrinted = 1");
        if (!Api.IsAll(lga)) filter.Add("LgaId = @lga", "lga", lga);
        return db.Query($"SELECT * FROM VwNotice WHERE {filter} ORDER BY HarmId", filter.Args);
    }

    private static List<Dictionary<string, object>> CountsByPrinted(Db db, Filter filter, string counted) =>
        db.Query($@"SELECT OncePrinted, COUNT(*) AS RecordCount, SUM({counted}) AS AmountPaidCount, SUM(AssessAmount) AS AssessAmount,
                SUM(TotalLiabilities) AS TotalLiabilities, SUM(AmountPaid) AS AmountPaid, SUM(OutStandingLiabilities) AS OutStandingLiabilities
            FROM VwAssessment WHERE {filter} GROUP BY OncePrinted ORDER BY OncePrinted DESC", filter.Args);

    // ---- Payers: clearance, defaulters, payments, normalization ----------------------------------

    private static void MapPayerSummaries(WebApplication app)
    {
        // PayerClearance, PayerPaymentsList: the payers with harmonized items, their totals; FullPayment only those
        // owing nothing; Defaulter (PayerDefaultersList, Normalization's payer list, DtServerSide) only those owing.
        app.MapGet("api/DisplayClearanceAssesHarmSummary/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
            Payers(db, "VwItem", Filter.Scope(inst, year, min, harmonized: true)));
        app.MapGet("api/DisplayClearanceAssesHarmSummaryFullPayment/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
            Payers(db, "VwItem", Filter.Scope(inst, year, min, harmonized: true), having: "SUM(OutStandingLiabilities) <= 0"));
        app.MapGet("api/DisplayPayerPaymentHarmSummary/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
            Payers(db, "VwItem", Filter.Scope(inst, year, min, harmonized: true)));
        app.MapGet("api/DisplayDefaulterAssesHarmSummary/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
            Payers(db, "VwItem", Filter.Scope(inst, year, min, harmonized: true), having: "SUM(OutStandingLiabilities) > 0"));
        // AllAssessmentsList: the payers with harmonized items (it counts them).
        app.MapGet("api/SumHarmPayaCount/{inst}/{year}", (string inst, string year, Db db) =>
            Payers(db, "VwItem", Filter.Scope(inst, year, harmonized: true)));

        // PayaClearanceDetails (filters in the headers PayerUtin, MerchantCode, TaxYear), PayerPaymentsDetails: one
        // payer's harmonized items; NoAmtPaidCountHarmByUTIN: how many of them have a payment.
        app.MapGet("api/ClearanceAssesHarmSummaryWithOutstandingPaymentDetailsHeaders", (HttpContext context, Db db) =>
            Items(db, Filter.Scope(Api.Header(context, "MerchantCode"), Api.Header(context, "TaxYear"),
                utin: Api.Header(context, "PayerUtin") ?? "", harmonized: true)));
        app.MapGet("api/ClearanceDetailsHarmGenerated/{inst}/{year}/{utin}", (string inst, string year, string utin, Db db) =>
            Items(db, Filter.Scope(inst, year, utin: utin, harmonized: true)));
        app.MapGet("api/NoAmtPaidCountHarmByUTIN/{inst}/{year}/{utin}", (string inst, string year, string utin, Db db) =>
            Totals(db, "VwItem", Filter.Scope(inst, year, utin: utin, harmonized: true)));

        // Normalization: the payer's approved items (with the agency's ministry code, 0 for all) to confirm payments
        // against; BilkPay only those in a demand notice (confirmed together by the notice's HAssRefNo).
        app.MapGet("api/DisplayApprovedPayerFromUtin/{inst}/{year}/{utin}/{min?}", (string inst, string year, string utin, string min, Db db) =>
            Items(db, Filter.Scope(inst, year, min, utin)));
        app.MapGet("api/DisplayApprovedPayerFromUtinBilkPay/{inst}/{year}/{utin}/{min?}", (string inst, string year, string utin, string min, Db db) =>
            Items(db, Filter.Scope(inst, year, min, utin, harmonized: true)));

        // PayerPendingAsstStatusList: per payer and agency, the assessments still owing.
        app.MapGet("api/DisplayAllPayerPendingStatusList/{inst}/{year}", (string inst, string year, Db db) =>
        {
            var filter = Filter.Scope(inst, year);
            return db.Query($@"SELECT {PayerColumns}, MinCode, MAX(MinName) AS MinName, {Sums}
                FROM VwAssessment WHERE {filter} AND OutStandingLiabilities > 0
                GROUP BY AgentUtin, MinCode ORDER BY AgentName, MinName", filter.Args);
        });
    }

    // ---- Assessment reports (every live item) -----------------------------------------------------

    private static void MapAssessmentReports(WebApplication app)
    {
        // The list pages: one row per agency, RecordCount = its assessments (in the given payment status).
        app.MapGet("api/DisplayAllAssessment/{inst}/{year}", (string inst, string year, Db db) => Ministries(db, Filter.Scope(inst, year)));
        app.MapGet("api/DisplayFullyPaidAssessment/{inst}/{year}", (string inst, string year, Db db) =>
            Ministries(db, Filter.Scope(inst, year).Add("PaymentStatus = 'Paid'")));
        app.MapGet("api/DisplayPartiallyPaidAssessment/{inst}/{year}", (string inst, string year, Db db) =>
            Ministries(db, Filter.Scope(inst, year).Add("PaymentStatus = 'Partial'")));
        // UnpaidAssessments, Index1 (its outstanding is the expected payment); {min} narrows to one agency.
        app.MapGet("api/DisplayUnPaidAssessment/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
            Ministries(db, Filter.Scope(inst, year, min).Add("PaymentStatus = 'Unpaid'")));

        // The payer counts of those pages: the payers with an assessment in that status.
        app.MapGet("api/GetFullyPaidPayercounts/{inst}/{year}", (string inst, string year, Db db) =>
            Payers(db, "VwAssessment", Filter.Scope(inst, year).Add("PaymentStatus = 'Paid'")));
        app.MapGet("api/GetPartiallyPaidPayercounts/{inst}/{year}", (string inst, string year, Db db) =>
            Payers(db, "VwAssessment", Filter.Scope(inst, year).Add("PaymentStatus = 'Partial'")));
        app.MapGet("api/GetUnPaidPayercounts/{inst}/{year}", (string inst, string year, Db db) =>
            Payers(db, "VwAssessment", Filter.Scope(inst, year).Add("PaymentStatus = 'Unpaid'")));

        // The details pages: the agency's assessments, one row each.
        app.MapGet("api/DisplayAllAssessmentDetailsByMinistry/{inst}/{year}/{min}", (string inst, string year, string min, Db db) =>
            Assessments(db, Filter.Scope(inst, year, min)));
        app.MapGet("api/DisplayAllAssessmentDetailsByMinistryAjax/{inst}/{year}/{min}", (string inst, string year, string min, Db db, HttpContext context) =>
            Api.Table(context, Assessments(db, Filter.Scope(inst, year, min))));
        app.MapGet("api/DisplayAllFullyPaidAssessmentDetailsByMinistry/{inst}/{year}/{min}", (string inst, string year, string min, Db db) =>
            Assessments(db, Filter.Scope(inst, year, min).Add("PaymentStatus = 'Paid'")));
        app.MapGet("api/DisplayAllPartiallyPaidAssessmentDetailsByMinistry/{inst}/{year}/{min}", (string inst, string year, string min, Db db) =>
            Assessments(db, Filter.Scope(inst, year, min).Add("PaymentStatus = 'Partial'")));
        app.MapGet("api/DisplayAllUnPaidAssessmentDetailsByMinistry/{inst}/{year}/{min}", (string inst, string year, string min, Db db) =>
            Assessments(db, Filter.Scope(inst, year, min).Add("PaymentStatus = 'Unpaid'")));
    }

    // ---- Dashboard (Index1) -----------------------------------------------------------------------

    private static void MapDashboard(WebApplication app)
    {
        // Totals of the year: assessed (Assessment) and paid (Payment); one agency or every agency.
        app.MapGet("api/GetTotalAssedAmtPerYear/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
            YearTotals(db, Filter.Scope(inst, year, min)));
        app.MapGet("api/GetTotalAssedAmtPerYearGen/{inst}/{year}", (string inst, string year, Db db) =>
            YearTotals(db, Filter.Scope(inst, year)));

        // Assessed against paid for every tax year of the institution.
        app.MapGet("api/GetAssmtVsPaymentGraph/{inst}", (string inst, Db db) =>
            db.Query(@"SELECT CAST(TaxYear AS SIGNED) AS ValueId, TaxYear AS AssTaxyear, TaxYear AS Monthno,
                    SUM(TotalLiabilities) AS Assessment, SUM(AmountPaid) AS Payment
                FROM VwItem WHERE MerchantCode = @inst GROUP BY TaxYear ORDER BY TaxYear", new { inst }));

        // The year's funnel: everything assessed, what is in a demand notice, what is in a printed notice, and the
        // assessments fully paid; each stage's assessed and paid amounts.
        app.MapGet("api/GetFunnelValueService/{inst}/{year}", (string inst, string year, Db db) =>
        {
            var filter = Filter.Scope(inst, year);
            string Stage(int id, string name, string view, string condition) =>
                $@"SELECT {id} AS ValueId, '{name}' AS Monthno, @year AS AssTaxyear,
                    COALESCE(SUM(TotalLiabilities), 0) AS Assessment, COALESCE(SUM(AmountPaid), 0) AS Payment
                FROM {view} WHERE {filter} AND {condition}";
            return db.Query(string.Join(" UNION ALL ",
                Stage(1, "Assessed", "VwItem", "1 = 1"),
                Stage(2, "Harmonized", "VwItem", "HarmId IS NOT NULL"),
                Stage(3, "Printed", "VwItem", "OncePrinted = 1"),
                Stage(4, "Paid", "VwAssessment", "PaymentStatus = 'Paid'")), filter.Args);
        });

        // Assessment progress. Every agency: one row per payer assessed in the year, AssessedStatus 1 when every agency
        // the payer is mapped to has assessed it (Decider 1). One agency: a single row, RecordCount = the payers it
        // assessed (Decider 0). With nothing assessed, a single row with RecordCount 0.
        app.MapGet("api/AssessmentInProgress/{inst}/{year}/{min?}", (string inst, string year, string min, Db db) =>
        {
            var filter = Filter.Scope(inst, year, min);
            List<Dictionary<string, object>> rows = Api.IsAll(min)
                ? db.Query($@"SELECT p.AgentUtin AS PayerUtin, @year AS TaxYear, COALESCE(m.ExpectedMinsCount, 0) AS RequiredMdaNos,
                        p.Assessed AS AssessedMdaNos, (m.ExpectedMinsCount > 0 AND p.Assessed >= m.ExpectedMinsCount) AS AssessedStatus,
                        1 AS Decider
                    FROM (SELECT AgentUtin, COUNT(DISTINCT MinCode) AS Assessed FROM VwItem WHERE {filter} GROUP BY AgentUtin) p
                    LEFT JOIN VwPayerMapping m ON m.AgentUtin = p.AgentUtin ORDER BY p.AgentUtin", filter.Args)
                : db.Query($"SELECT @year AS TaxYear, COUNT(DISTINCT AgentUtin) AS RecordCount, 0 AS Decider FROM VwItem WHERE {filter}", filter.Args);
            return rows.Count > 0 ? rows : new List<Dictionary<string, object>> { new() { ["TaxYear"] = year, ["RecordCount"] = 0, ["Decider"] = 0 } };
        });
    }

    private static List<Dictionary<string, object>> YearTotals(Db db, Filter filter) =>
        db.Query($@"SELECT @year AS AssTaxyear, COALESCE(SUM(TotalLiabilities), 0) AS Assessment, COALESCE(SUM(AmountPaid), 0) AS Payment
            FROM VwItem WHERE {filter}", filter.Args);

    // ---- Shared queries ---------------------------------------------------------------------------

    /// <summary>One row per payer (from items or assessments), with the agencies it is mapped to when asked.</summary>
    private static List<Dictionary<string, object>> Payers(Db db, string view, Filter filter, string having = null,
        bool withMapping = false, string extraColumns = null)
    {
        var columns = extraColumns == null ? PayerColumns : PayerColumns + ", " + extraColumns;
        var grouped = $"SELECT {columns}, {Sums} FROM {view} WHERE {filter} GROUP BY AgentUtin" + (having == null ? "" : " HAVING " + having);
        return db.Query(withMapping
            ? $@"SELECT p.*, COALESCE(m.ExpectedMinsCount, 0) AS ExpectedMinsCount FROM ({grouped}) p
                LEFT JOIN VwPayerMapping m ON m.AgentUtin = p.AgentUtin ORDER BY p.AgentName"
            : grouped + " ORDER BY AgentName", filter.Args);
    }

    /// <summary>One row per agency from the assessments.</summary>
    private static List<Dictionary<string, object>> Ministries(Db db, Filter filter) =>
        db.Query($"SELECT {MinistryColumns}, {Sums} FROM VwAssessment WHERE {filter} GROUP BY MinCode ORDER BY MinName",
            filter.Args);

    private static List<Dictionary<string, object>> Assessments(Db db, Filter filter) =>
        db.Query($"SELECT * FROM VwAssessment WHERE {filter} ORDER BY AgentName, AssReposRefNo", filter.Args);

    private static List<Dictionary<string, object>> Items(Db db, Filter filter) =>
        db.Query($"SELECT * FROM VwItem WHERE {filter} ORDER BY MinName, AssReposRefNo, ItemRefNo", filter.Args);

    /// <summary>A single row of counts and sums (AmountPaidCount: rows with a payment).</summary>
    private static List<Dictionary<string, object>> Totals(Db db, string view, Filter filter) =>
        db.Query($"SELECT {Sums} FROM {view} WHERE {filter}", filter.Args);

    // ---- Request bodies (the app's classes, only the fields kept) --------------------------------

    /// <summary>AssessmentItemsDl.</summary>
    public sealed class AssessmentItem
    {
        public string ItemRefNo { get; set; }
        public string AssReposRefNo { get; set; }
        public string OverRideRevenueRefNo { get; set; }
        public string LevyName { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public string CategoryName { get; set; }
        public string CategoryType { get; set; }
        public string MinCode { get; set; }
        public string MinName { get; set; }
        public string MerchantCode { get; set; }
        public string TaxYear { get; set; }
        public string AgentUtin { get; set; }
        public string AgentName { get; set; }
        public string Salutation { get; set; }
        public string PresentAddress { get; set; }
        public string PhoneNumber { get; set; }
        public string RevLocAddress { get; set; }
        public string AsstLocation { get; set; }
        public decimal AssessAmount { get; set; }
        public decimal UnpaidLiabilities { get; set; }
        public decimal TotalLiabilities { get; set; }
        public decimal AmountPaid { get; set; }
        public bool SignatureSettings { get; set; }
        public bool IsNonAnnual { get; set; }
        public bool IsDeleted { get; set; }
        public string ReversalComment { get; set; }
        public string Createdby { get; set; }
        public DateTime? DateCreated { get; set; }
        public string DeletedBy { get; set; }
        public DateTime? DateDeleted { get; set; }
    }

    /// <summary>MappedPayerDl.</summary>
    public sealed class MappedPayer
    {
        public string MinCode { get; set; }
        public string AgentUtin { get; set; }
        public string AgentID { get; set; }
        public string AgentName { get; set; }
        public string PresentAddress { get; set; }
        public string PhoneNo { get; set; }
        public string Email { get; set; }
        public long Coybustypecode { get; set; }
        public long LgaId { get; set; }
        public long MappedPayerId { get; set; }
        public string MerchantCode { get; set; }
        public string Salutation { get; set; }
        public string ReasonForRequest { get; set; }
    }

    /// <summary>The body of api/DeleteEditedPayerOnlineByMinId.</summary>
    public sealed class PayerAgency
    {
        public string AgentUtin { get; set; }
        public long MinId { get; set; }
    }

    /// <summary>HarmonizedDl as the generate pages post it.</summary>
    public sealed class NoticeRequest
    {
        public string TaxYear { get; set; }
        public string AgentUtin { get; set; }
        public string AgentName { get; set; }
        public string PresentAddress { get; set; }
        public string MerchantCode { get; set; }
        public string StateCode { get; set; }
        public string MerchantName { get; set; }
        public string Createdby { get; set; }
        public decimal HarmonizedAmount { get; set; }
        public string AssReposRefNo { get; set; }
        public long MinId { get; set; }
    }
}
