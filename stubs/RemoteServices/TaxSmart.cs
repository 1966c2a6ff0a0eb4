namespace RemoteServices;

/// <summary>
/// The TaxSmart tax clearance service (appSettings TaxSmartUrl, paths under "/taxsmart/"), over the
/// TaxClearanceLine table. No page of the app issues certificates, so they come in through this
/// stand-in's own input endpoint (as payments do at the collection side):
///
///   POST /taxsmart/api/tcc/clearance/Add
///   body: {"TccNo":"TCC-2024-0001",
///          "PushChildIncomeInfoDl":[{"TaxYear":2023,"TaxPaid":150000}],
///          "PushChildBusinessIncomeInfo":[{"AssessmentYear":2023,"NetProfit":900000}],
///          "PushChildPaymentInfoDl":[{"AmountPaid":150000}]}
///   (posting a TccNo again replaces its lines)
/// </summary>
public static class TaxSmart
{
    public static void Map(WebApplication app)
    {
        // TccDetails, PrintOnlineTccDetails: the certificate's lines in RecordResponseObject; an unknown number gives
        // empty lists, which the pages show as "Invalid Tcc No.".
        app.MapGet("taxsmart/api/tcc/clearance/fetchTccDetailsWebsite/{tccNo}", (string tccNo, Db db) =>
        {
            List<Dictionary<string, object>> Lines(string type, string yearName, string amountName) =>
                db.Query($"SELECT LineYear AS {yearName}, Amount AS {amountName} FROM TaxClearanceLine WHERE TccNo = @tccNo AND LineType = @type ORDER BY LineID",
                    new { tccNo, type });
            return new
            {
                RecordResponseObject = new
                {
                    PushChildIncomeInfoDl = Lines("Income", "TaxYear", "TaxPaid"),
                    PushChildBusinessIncomeInfo = Lines("BusinessIncome", "AssessmentYear", "NetProfit"),
                    PushChildPaymentInfoDl = db.Query("SELECT Amount AS AmountPaid FROM TaxClearanceLine WHERE TccNo = @tccNo AND LineType = 'Payment' ORDER BY LineID",
                        new { tccNo })
                }
            };
        });

        app.MapPost("taxsmart/api/tcc/clearance/Add", (Certificate certificate, Db db) =>
        {
            if (string.IsNullOrWhiteSpace(certificate.TccNo)) return Results.BadRequest(new { StatusId = -1, StatusMessage = "TccNo is required" });

            using var connection = db.Open();
            using var tx = connection.BeginTransaction();
            void Line(string type, int? year, decimal amount) => Db.Execute(connection, tx,
                "INSERT INTO TaxClearanceLine (TccNo, LineType, LineYear, Amount) VALUES (@TccNo, @type, @year, @amount)",
                new { certificate.TccNo, type, year, amount });

            Db.Execute(connection, tx, "DELETE FROM TaxClearanceLine WHERE TccNo = @TccNo", new { certificate.TccNo });
            foreach (var line in certificate.PushChildIncomeInfoDl ?? new()) Line("Income", line.TaxYear, line.TaxPaid);
            foreach (var line in certificate.PushChildBusinessIncomeInfo ?? new()) Line("BusinessIncome", line.AssessmentYear, line.NetProfit);
            foreach (var line in certificate.PushChildPaymentInfoDl ?? new()) Line("Payment", null, line.AmountPaid);
            tx.Commit();
            return Results.Json(new { StatusId = 1, StatusMessage = $"Certificate {certificate.TccNo} saved" });
        });
    }

    /// <summary>PushParentPaymentInfoDl with its number.</summary>
    public sealed class Certificate
    {
        public string TccNo { get; set; }
        public List<IncomeLine> PushChildIncomeInfoDl { get; set; }
        public List<BusinessIncomeLine> PushChildBusinessIncomeInfo { get; set; }
        public List<PaymentLine> PushChildPaymentInfoDl { get; set; }
    }

    public sealed class IncomeLine
    {
        public int TaxYear { get; set; }
        public decimal TaxPaid { get; set; }
    }

    public sealed class BusinessIncomeLine
    {
        public int AssessmentYear { get; set; }
        public decimal NetProfit { get; set; }
    }

    public sealed class PaymentLine
    {
        public decimal AmountPaid { get; set; }
    }
}
