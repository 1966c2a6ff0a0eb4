using System.Text.Json;
using MySqlConnector;

namespace RemoteServices;

/// <summary>
/// The collection system (appSettings CollectionUrl / NormalizationCollectionUrl, paths under
/// "/collection/"), its payment validation service (PaymentValidationApiUrl, "/paymentvalidation/")
/// and its payment confirmation (ConfirmPaymentUrl, "/confirmpayment/"), over one table of payments
/// (Payment) and the assessments opened for payment (AssessmentForPayment).
///
/// Payments come in through this stand-in's own input endpoint (a tester or a test plays the bank):
///
///   POST /collection/api/collection/payment/Add
///   body: one payment or an array of them, with the fields of CollectionReportDto plus MerchantCode
///   (the state's StateID), AgencyCode (the agency's ministry code), AgencyName, PayerAddress and
///   TaxYear (default: the payment date's year). Required: PaymentRefNumber (unique), MerchantCode,
///   Amount &gt; 0. AsstReferenceNumber is what it pays: an item's ItemRefNo, an assessment's
///   AssReposRefNo or a demand notice's HAssRefNo; leave it out for a payment without assessment
///   (the normalization page can confirm it against an assessment later).
///   answer: {"StatusCode":"00","StatusMessage":"...","ResponseObject":["ref", ...]}
///
///   curl -s -X POST http://127.0.0.1:5080/collection/api/collection/payment/Add \
///     -H 'Content-Type: application/json' \
///     -d '{"PaymentRefNumber":"PAY-0001","PaymentDate":"2024-03-01T10:00:00","MerchantCode":"ST01",
///          "AsstReferenceNumber":"HAR/1/2024/000001","PayerId":"1000000001","PayerName":"Acme Ltd",
///          "Amount":25000,"RevenueCode":"R01","RevenueName":"Business premises","AgencyCode":"101",
///          "AgencyName":"Board of Internal Revenue","ReceiptNo":"RC-1"}'
/// </summary>
public static class Collection
{
    private const string PaymentInfoColumns =
        "p.PayerName AS Payername, p.PayerAddress, p.RevenueName, p.RevenueCode, p.AgencyName, p.AgencyCode, " +
        "p.AsstReferenceNumber AS AssessmentRefNo, p.TaxYear AS PaymentYear, p.Amount AS Amountpaid, p.MerchantCode, " +
        "p.PayerId AS PayerUtin, p.PaymentDate, p.PaymentRefNumber, p.ReceiptNo";

    public static void Map(WebApplication app)
    {
        var collection = app.MapGroup("collection/api/collection/payment");

        collection.MapPost("Add", (JsonElement body, Db db) =>
        {
            var payments = body.ValueKind == JsonValueKind.Array
                ? body.Deserialize<List<PaymentInput>>(Json.Options)
                : new List<PaymentInput> { body.Deserialize<PaymentInput>(Json.Options) };
            var refused = payments.FirstOrDefault(p => p == null || string.IsNullOrWhiteSpace(p.PaymentRefNumber) ||
                                                       string.IsNullOrWhiteSpace(p.MerchantCode) || p.Amount <= 0);
            if (refused != null || payments.Count == 0)
            {
                return Results.BadRequest(new { StatusCode = "01", StatusMessage = "PaymentRefNumber, MerchantCode and a positive Amount are required" });
            }

            using var connection = db.Open();
            using var tx = connection.BeginTransaction();
            foreach (var p in payments)
            {
                var date = p.PaymentDate is { Year: > 1900 } given ? given : DateTime.Now;
                try
                {
                    Db.Execute(connection, tx, @"
                        INSERT INTO Payment (PaymentRefNumber, PaymentDate, TaxYear, MerchantCode, AsstReferenceNumber, PayerReferenceNumber,
                            PayerId, PayerName, PayerAddress, ReceiptNo, Amount, RevenueCode, RevenueName, AgencyCode, AgencyName)
                        VALUES (@PaymentRefNumber, @date, @TaxYear, @MerchantCode, @AsstReferenceNumber, @PayerReferenceNumber,
                            @PayerId, @PayerName, @PayerAddress, @ReceiptNo, @Amount, @RevenueCode, @RevenueName, @AgencyCode, @AgencyName)",
                        new
                        {
                            p.PaymentRefNumber, date, TaxYear = string.IsNullOrWhiteSpace(p.TaxYear) ? date.Year.ToString() : p.TaxYear,
                            p.MerchantCode, p.AsstReferenceNumber, p.PayerReferenceNumber, p.PayerId, p.PayerName, p.PayerAddress,
                            p.ReceiptNo, p.Amount, p.RevenueCode, p.RevenueName, p.AgencyCode, p.AgencyName
                        });
                }
                catch (MySqlException e) when (e.ErrorCode == MySqlErrorCode.DuplicateKeyEntry)
                {
                    return Results.Conflict(new { StatusCode = "26", StatusMessage = $"Payment {p.PaymentRefNumber} is already recorded" });
                }
            }
            tx.Commit();
            return Results.Json(new
            {
                StatusCode = "00",
                StatusMessage = $"{payments.Count} payment(s) recorded",
                ResponseObject = payments.Select(p => p.PaymentRefNumber).ToList()
            });
        });

        // ServiceScheduler.TriggerPaymentWithAsstFromCollection: the merchant's payments made against an assessment
        // that were not acknowledged yet (headers MerchantCode = the state's StateID, AppName).
        collection.MapGet("GetPaymentWithAsst", (HttpContext context, Db db) =>
        {
            var merchantCode = Api.Header(context, "MerchantCode");
            if (string.IsNullOrWhiteSpace(merchantCode)) return Results.BadRequest();
            var payments = db.Query(@"SELECT PaymentRefNumber, PaymentDate, PayerReferenceNumber, AsstReferenceNumber, PayerName, PayerId,
                    ReceiptNo, Amount, RevenueCode, RevenueName
                FROM Payment WHERE MerchantCode = @merchantCode AND AsstReferenceNumber <> '' AND Acknowledged = 0
                ORDER BY PaymentDate, PaymentID", new { merchantCode });
            return Results.Json(new { MerchantCode = merchantCode, Payments = payments });
        });

        // ServiceScheduler: the outcome per payment; a payment acknowledged with Status true is not offered again.
        collection.MapPost("AcknowledgePaymentWithAsst", (Acknowledgement body, Db db) =>
        {
            var done = 0;
            foreach (var payment in body.Payments ?? new List<PaymentOutcome>())
            {
                var changed = db.Execute(@"UPDATE Payment SET Acknowledged = @Status, AcknowledgeMessage = @StatusMessage, DateAcknowledged = NOW()
                    WHERE PaymentRefNumber = @PaymentRefNumber AND Acknowledged = 0", new { payment.Status, payment.StatusMessage, payment.PaymentRefNumber });
                if (payment.Status) done += changed;
            }
            return Results.Json(new { StatusCode = "00", StatusMessage = $"{done} payment(s) acknowledged" });
        });

        // Index1, PaymentInExcessList: payments against a reference that add up to more than it is assessed at
        // (headers MerchantCode, AppName, AgencyCode - "null" for every agency -, Year); Balance is the excess.
        collection.MapGet("GetNewPaymentListExcess", (HttpContext context, Db db) =>
        {
            var filter = new Filter()
                .Add("p.MerchantCode = @merchantCode", "merchantCode", Api.Header(context, "MerchantCode"))
                .Add("p.AsstReferenceNumber <> ''");
            var year = Api.Header(context, "Year");
            if (!string.IsNullOrWhiteSpace(year)) filter.Add("p.TaxYear = @year", "year", year);
            var agency = Api.Header(context, "AgencyCode");
            if (!Api.IsAll(agency)) filter.Add("p.AgencyCode = @agency", "agency", agency);
            var rows = db.Query($@"SELECT p.AsstReferenceNumber AS AssessmentRefNo, MAX(p.PayerName) AS Payername,
                    MAX(p.PayerAddress) AS PayerAddress, MAX(p.RevenueName) AS RevenueName, MAX(p.RevenueCode) AS RevenueCode,
                    MAX(p.AgencyName) AS AgencyName, MAX(p.AgencyCode) AS AgencyCode, MAX(p.TaxYear) AS PaymentYear,
                    MAX(p.MerchantCode) AS MerchantCode, MAX(p.PayerId) AS PayerUtin, MAX(p.PaymentDate) AS PaymentDate,
                    SUM(p.Amount) AS Amountpaid, SUM(p.Amount) - COALESCE(MAX(r.Amount), 0) AS Balance
                FROM Payment p LEFT JOIN VwRefAmount r ON r.RefNo = p.AsstReferenceNumber
                WHERE {filter} GROUP BY p.AsstReferenceNumber
                HAVING SUM(p.Amount) > COALESCE(MAX(r.Amount), 0) ORDER BY PaymentDate", filter.Args);
            return Results.Json(new { StatusCode = "00", StatusMessage = "Successful", ResponseObject = rows });
        });

        MapPaymentValidation(app);
        MapConfirmPayment(app);
    }

    private static void MapPaymentValidation(WebApplication app)
    {
        var validation = app.MapGroup("paymentvalidation/api");

        // ServiceScheduler.TriggerSelectSingleAssTransForPayment: an assessment with its items, opened for payment.
        validation.MapPost("PushAssessmentForPayment", (ParentAssessment parent, Db db) =>
        {
            if (string.IsNullOrWhiteSpace(parent.AssessmentRefNo))
            {
                return Results.Json(new { StatusId = -1, StatusMessage = "AssessmentRefNo is required" });
            }

            using var connection = db.Open();
            using var tx = connection.BeginTransaction();
            void Save(AssessmentLine line, string parentRef) => Db.Execute(connection, tx, @"
                INSERT INTO AssessmentForPayment (AssessmentRefNo, ParentRefNo, PayerName, Telephone, Address, TotalAmount, Narration,
                    RevenueCode, RevenueName)
                VALUES (@AssessmentRefNo, @parentRef, @PayerName, @Telephone, @Address, @TotalAmount, @Narration, @RevenueCode, @RevenueName)
                ON DUPLICATE KEY UPDATE ParentRefNo = VALUES(ParentRefNo), PayerName = VALUES(PayerName), Telephone = VALUES(Telephone),
                    Address = VALUES(Address), TotalAmount = VALUES(TotalAmount), Narration = VALUES(Narration),
                    RevenueCode = VALUES(RevenueCode), RevenueName = VALUES(RevenueName)",
                new { line.AssessmentRefNo, parentRef, line.PayerName, line.Telephone, line.Address, line.TotalAmount, line.Narration, line.RevenueCode, line.RevenueName });

            Save(parent, null);
            foreach (var child in parent.PushChildAsstForPayDl ?? new List<AssessmentLine>())
            {
                // An item that shares its parent's reference is the parent itself.
                if (!string.IsNullOrWhiteSpace(child.AssessmentRefNo) && child.AssessmentRefNo != parent.AssessmentRefNo)
                {
                    Save(child, parent.AssessmentRefNo);
                }
            }
            tx.Commit();
            return Results.Json(new { StatusId = 1, StatusMessage = $"Assessment {parent.AssessmentRefNo} is open for payment" });
        });

        // Index1, TotalGlobalPaymentList, TotalTodayPaymentList: every payment of the merchant (StateID) in the tax year.
        validation.MapPost("GetTotalPaymentDetailsInCollection", (PaymentQuery query, Db db) =>
            PaymentList(db, query, withoutAssessmentOnly: false));
        // Index1, TotalPaymentWthOutAsstList: the payments made against no assessment.
        validation.MapPost("GetTotalPaymentWithoutAssBasedDetails", (PaymentQuery query, Db db) =>
            PaymentList(db, query, withoutAssessmentOnly: true));
    }

    private static IResult PaymentList(Db db, PaymentQuery query, bool withoutAssessmentOnly)
    {
        var filter = new Filter().Add("p.MerchantCode = @merchantCode", "merchantCode", query.MerchantCode);
        var year = string.IsNullOrWhiteSpace(query.TaxYear) ? query.Year : query.TaxYear;
        if (!string.IsNullOrWhiteSpace(year)) filter.Add("p.TaxYear = @year", "year", year);
        if (withoutAssessmentOnly) filter.Add("COALESCE(p.AsstReferenceNumber, '') = ''");
        var rows = db.Query($"SELECT {PaymentInfoColumns} FROM Payment p WHERE {filter} ORDER BY p.PaymentDate, p.PaymentID", filter.Args);
        return Results.Json(new { StatusId = 1, StatusMessage = "Successful", RecordResponseObject = rows });
    }

    private static void MapConfirmPayment(WebApplication app)
    {
        // Normalization: applies collected payments (by PaymentRefNumber) to an assessment reference (TransactionRefNo:
        // an item's ItemRefNo or a demand notice's HAssRefNo). A payment is applied once; the reference must be one
        // this service knows. The request's HMAC Authorization header is not checked.
        app.MapPost("confirmpayment/confirmation/payment/assessment", (ConfirmationRequest request, Db db) =>
        {
            var outputs = (request.PostPaymentAssessmentRecords ?? new List<ConfirmationRecord>())
                .Select(record => Confirm(db, record, request.AppId)).ToList();
            var allDone = outputs.Count > 0 && outputs.All(o => o.Status);
            return Results.Json(new
            {
                request.AppId,
                RecordCount = outputs.Count,
                postPaymentAssessmentRecordOutputs = outputs,
                Status = allDone,
                StatusMessage = allDone ? "Payment confirmed" : string.Join("; ", outputs.Where(o => !o.Status).Select(o => o.StatusMessage))
            });
        });
    }

    /// <summary>PaymentConfirmation.PostPaymentAssessmentRecordOutput.</summary>
    public sealed record ConfirmationOutcome(string TransactionRefNo, string ProviderCode, bool Status, string StatusMessage);

    private static ConfirmationOutcome Confirm(Db db, ConfirmationRecord record, string appId)
    {
        ConfirmationOutcome Outcome(bool status, string message) => new(record.TransactionRefNo, appId, status, message);
        if (string.IsNullOrWhiteSpace(record.TransactionRefNo)) return Outcome(false, "No assessment reference");
        if (db.Query("SELECT RefNo FROM VwRefAmount WHERE RefNo = @TransactionRefNo", new { record.TransactionRefNo }).Count == 0)
        {
            return Outcome(false, $"Unknown assessment reference {record.TransactionRefNo}");
        }

        using var connection = db.Open();
        using var tx = connection.BeginTransaction();
        foreach (var item in record.PostPaymentItems ?? new List<ConfirmationItem>())
        {
            var payment = Db.Query(connection, tx, "SELECT AsstReferenceNumber FROM Payment WHERE PaymentRefNumber = @PaymentRefNumber FOR UPDATE",
                new { item.PaymentRefNumber }).FirstOrDefault();
            if (payment == null) return Outcome(false, $"Payment {item.PaymentRefNumber} not found");
            var applied = Convert.ToString(payment.GetValueOrDefault("AsstReferenceNumber"));
            if (!string.IsNullOrEmpty(applied) && applied != record.TransactionRefNo)
            {
                return Outcome(false, $"Payment {item.PaymentRefNumber} is already applied to {applied}");
            }
            Db.Execute(connection, tx, @"UPDATE Payment SET AsstReferenceNumber = @TransactionRefNo, ConfirmedBy = @User, DateConfirmed = NOW()
                WHERE PaymentRefNumber = @PaymentRefNumber", new { record.TransactionRefNo, record.User, item.PaymentRefNumber });
        }
        tx.Commit();
        return Outcome(true, $"Payment applied to {record.TransactionRefNo}");
    }

    // ---- Request bodies ---------------------------------------------------------------------------

    /// <summary>A payment put in through collection/api/collection/payment/Add.</summary>
    public sealed class PaymentInput
    {
        public string PaymentRefNumber { get; set; }
        public DateTime? PaymentDate { get; set; }
        public string TaxYear { get; set; }
        public string MerchantCode { get; set; }
        public string AsstReferenceNumber { get; set; }
        public string PayerReferenceNumber { get; set; }
        public string PayerId { get; set; }
        public string PayerName { get; set; }
        public string PayerAddress { get; set; }
        public string ReceiptNo { get; set; }
        public decimal Amount { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
        public string AgencyCode { get; set; }
        public string AgencyName { get; set; }
    }

    /// <summary>PaymentNotificationReponse.</summary>
    public sealed class Acknowledgement
    {
        public string MerchantCode { get; set; }
        public List<PaymentOutcome> Payments { get; set; }
    }

    public sealed class PaymentOutcome
    {
        public string PaymentRefNumber { get; set; }
        public bool Status { get; set; }
        public string StatusMessage { get; set; }
    }

    /// <summary>PushParentAsstForPayDl and its PushChildAsstForPayDl.</summary>
    public class AssessmentLine
    {
        public string AssessmentRefNo { get; set; }
        public string PayerName { get; set; }
        public string Telephone { get; set; }
        public string Address { get; set; }
        public decimal TotalAmount { get; set; }
        public string Narration { get; set; }
        public string RevenueCode { get; set; }
        public string RevenueName { get; set; }
    }

    public sealed class ParentAssessment : AssessmentLine
    {
        public List<AssessmentLine> PushChildAsstForPayDl { get; set; }
    }

    /// <summary>PaymentInfoParameters.</summary>
    public sealed class PaymentQuery
    {
        public string MerchantCode { get; set; }
        public string TaxYear { get; set; }
        public string Year { get; set; }
        public string PlatformCode { get; set; }
        public string AppName { get; set; }
    }

    /// <summary>PaymentConfirmation.PostPaymentInputRecord.</summary>
    public sealed class ConfirmationRequest
    {
        public string AppId { get; set; }
        public int RecordCount { get; set; }
        public List<ConfirmationRecord> PostPaymentAssessmentRecords { get; set; }
    }

    public sealed class ConfirmationRecord
    {
        public string TransactionRefNo { get; set; }
        public string Name { get; set; }
        public string User { get; set; }
        public List<ConfirmationItem> PostPaymentItems { get; set; }
    }

    public sealed class ConfirmationItem
    {
        public string PaymentRefNumber { get; set; }
        public double Amount { get; set; }
    }
}
