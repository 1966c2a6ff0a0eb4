/*
 * Checks that background work moves data between the application database and the outside
 * services. Each test writes its input rows straight into the database through TestDb and runs one
 * recurring job through the dashboard's trigger endpoint. Because the job runs after that request
 * returns, the test then polls the database with WaitUntil until the job's effect shows. The error
 * mail test instead invokes the job Hangfire stored and looks for the mail in Mailbox. References
 * are built from fresh Guids, so rows left by other tests or earlier runs do not change the
 * counts. TakePayments, Trigger and WaitUntil are internal so other classes in the test assembly
 * can reuse them.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using ConsolidatedBillingSystem.ErrorLog;
using Hangfire;
using Hangfire.InMemory;
using Xunit;

namespace ConsolidatedBillingSystem.Tests
{
    /// <summary>
    /// Foundation 5: the error mail the pages enqueue, the five recurring jobs of HangfireConfig (run once through the
    /// dashboard's trigger, as a user would) moving data between the database and the outside services' stand-in,
    /// and the dashboard at /Pusher.
    /// </summary>
    public class BackgroundJobsTests
    {
        /// <summary>
        /// Each id must match a recurring job id that HangfireConfig registers. Trigger posts the
        /// id unchanged, and the dashboard test looks for every one of them on the recurring page.
        /// </summary>
        private const string PushApproved = "480cbab9d556-423abfe6c2c5b541281e";
        private const string PushReversals = "482cbab9d555-423abfe6c2c5b541276c";
        private const string PushMappedPayers = "482cbab9d556-423abfe6c2c5b541276d";
        private const string OpenForPayment = "887cbab9d556-323abfe2c2c5b5412901";
        internal const string TakePayments = "488pbab9d556-303abfe6c2c5b5412902";

        /// <summary>
        /// CBS_SERVICES_URL overrides the local default. The trailing slash matters: HttpClient
        /// resolves relative paths such as "collection/api/..." against this base, and without the
        /// slash the last segment of the base would be replaced.
        /// </summary>
        private static readonly Uri Services = new Uri(Environment.GetEnvironmentVariable("CBS_SERVICES_URL") ?? "http://127.0.0.1:5080/");

        /// <summary>
        /// The job is enqueued with Hangfire as the pages do it and run from what Hangfire stored. Not through a
        /// BackgroundJobServer here: under Mono its start loads System.Web, whose configuration then hides this test
        /// assembly's App.config from the other tests.
        /// </summary>
        [Fact]
        public void ErrorMailEnqueuedAsThePagesDoArrivesAtTheMailServer()
        {
            // The Guid makes the marker unique, so Mailbox.WaitFor picks this run's mail out of
            // any others.
            var marker = "Broken page " + Guid.NewGuid();
            var storage = new InMemoryStorage();
            string id;
            // Throwing and catching gives ex a stack trace, as a caught exception has.
            try
            {
                throw new InvalidOperationException(marker);
            }
            catch (Exception ex)
            {
                // Hangfire turns the lambda into a stored job: it records the static method and
                // serializes the arguments, including the exception, into storage. The returned id
                // is the key to read the job back.
                id = new BackgroundJobClient(storage).Enqueue(() => ExceptionLogging.SendErrorTomail(ex, "http://127.0.0.1:8080/Tried", null));
            }

            // The job is read back from storage, so the invoked arguments are the deserialized
            // ones; the test therefore also covers the exception and the url surviving
            // serialization. The method is static, so Invoke gets a null target.
            var job = storage.GetConnection().GetJobData(id).Job;
            job.Method.Invoke(null, job.Args.ToArray());

            // The mail is located by the marker in its text; the asserts then check the heading
            // text and the page url line.
            var mail = Mailbox.WaitFor(marker);
            Assert.NotNull(mail);
            Assert.Contains("Exception raised in CMBS", mail);
            Assert.Contains("Error Page Url : http://127.0.0.1:8080/Tried", mail);
        }

        [Fact]
        public void ApprovedAssessmentReachesTheOnlineServiceAndIsMarkedPushed()
        {
            // The helper always makes two items, so the push is complete when both of them are
            // flagged.
            var refNo = NewApprovedAssessment();

            Trigger(PushApproved);

            // Both items of the reference must be marked pushed, giving a count of 2.
            WaitUntil(() => Count("SELECT COUNT(*) FROM PayerAssessDetails WHERE AssReposRefNo = @v AND IsPushedOnline = 1", refNo) == 2);
            // CMBS_Service.dbo is the online service's database, read directly. Ordering by
            // ItemRefNo puts refNo-1 in row 0 and refNo-2 in row 1.
            var online = TestDb.Select("SELECT ItemRefNo, MinCode, MerchantCode, AgentUTIN, TotalLiabilities, IsDeleted, AsstLocation FROM CMBS_Service.dbo.Assessment_Items WHERE AssReposRefNo = @r ORDER BY ItemRefNo", ("@r", refNo));
            Assert.Equal(2, online.Rows.Count);
            Assert.Equal(refNo + "-1", online.Rows[0]["ItemRefNo"]);
            // "101" is the code of agency 1 and "1" is the inserted institution code, as they
            // appear online.
            Assert.Equal("101", online.Rows[0]["MinCode"]);
            Assert.Equal("1", online.Rows[0]["MerchantCode"]);
            // The locations come from each item's LocationName, Ikeja then Epe. They do not come
            // from the repository's AsstLocation, which is Epe for both items.
            Assert.Equal(new[] { "Ikeja", "Epe" }, online.Rows.Cast<DataRow>().Select(r => (string)r["AsstLocation"]));
            // Row 1 is refNo-2, whose Amount and Total_Liabilities were both inserted as 2000.
            Assert.Equal(2000m, online.Rows[1]["TotalLiabilities"]);
            Assert.Equal(false, online.Rows[1]["IsDeleted"]);
        }

        [Fact]
        public void ReversedItemGoesOnlineAsDeleted()
        {
            var refNo = NewApprovedAssessment();
            // Only item -1 is reversed. Its ReversalComment and LastModifiedBy are expected online
            // as ReversalComment and DeletedBy, with IsDeleted set. NOW() and DATE_ADD are MariaDB
            // functions, since the local database is MariaDB.
            TestDb.Execute("UPDATE PayerAssessDetails SET IsReversed = 1, ReversalComment = 'Wrong rate', LastModifiedBy = 'admin', DateLastmodified = NOW() WHERE RevenueRefNo = @i", ("@i", refNo + "-1"));

            Trigger(PushReversals);

            // The test waits on the reversal flag of item -1 alone; item -2 is checked below to
            // stay unflagged.
            WaitUntil(() => Count("SELECT COUNT(*) FROM PayerAssessDetails WHERE RevenueRefNo = @v AND IsReversalPushedOnline = 1", refNo + "-1") == 1);
            var online = TestDb.Select("SELECT IsDeleted, DeletedBy, ReversalComment FROM CMBS_Service.dbo.Assessment_Items WHERE ItemRefNo = @i", ("@i", refNo + "-1"));
            Assert.Equal(true, online.Rows[0]["IsDeleted"]);
            Assert.Equal("admin", online.Rows[0]["DeletedBy"]);
            Assert.Equal("Wrong rate", online.Rows[0]["ReversalComment"]);
            // The item not reversed is no reversal.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM PayerAssessDetails WHERE RevenueRefNo = @v AND IsReversalPushedOnline = 1", refNo + "-2"));
        }

        [Fact]
        public void MappedPayerIsSentAndSentAgainAfterAnEdit()
        {
            // "UT" plus 12 hex characters gives a 14-character UTIN that is unique for each run.
            var utin = "UT" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // The row has MinID 2, and the assertion below expects it online under MinCode '102'.
            TestDb.Execute("INSERT INTO MappedPayer (AgentID, AgentUTIN, AgentName, PresentAddress, PhoneNO, Email, LgaID, MinID, InstitutionCode) VALUES (1, @u, 'Mapped Payer', '2 Map Street', '0801', 'map@example.com', 3, 2, 1)", ("@u", utin));

            Trigger(PushMappedPayers);
            WaitUntil(() => Count("SELECT COUNT(*) FROM MappedPayer WHERE AgentUTIN = @v AND IsPushedOnline = 1", utin) == 1);
            // The lookup filters on MinCode, so a payer sent under another agency code would read
            // as null and fail the assert.
            Assert.Equal("2 Map Street", TestDb.Scalar("SELECT PresentAddress FROM CMBS_Service.dbo.MappedPayer WHERE AgentUtin = @u AND MinCode = '102'", ("@u", utin)));

            // DateModified is moved one second ahead so the edit is later than the time of the
            // first push, even if both fall within the same second.
            TestDb.Execute("UPDATE MappedPayer SET PresentAddress = '9 New Street', DateModified = DATE_ADD(NOW(), INTERVAL 1 SECOND) WHERE AgentUTIN = @u", ("@u", utin));
            Trigger(PushMappedPayers);
            // IsPushedOnline is already 1 from the first push and cannot show the second one, so
            // the test waits for the new address online instead.
            WaitUntil(() => "9 New Street".Equals(TestDb.Scalar("SELECT PresentAddress FROM CMBS_Service.dbo.MappedPayer WHERE AgentUtin = @u", ("@u", utin))));
        }

        [Fact]
        public void ApprovedAssessmentIsOpenedForPaymentWithItsItems()
        {
            var refNo = NewApprovedAssessment();

            Trigger(OpenForPayment);

            // The job flags the repository row itself, not its items.
            WaitUntil(() => Count("SELECT COUNT(*) FROM AssessRepository WHERE AssReposRefNo = @v AND IsPushedForPayment = 1", refNo) == 1);
            // LIKE refNo% matches the assessment and its two items, which makes three rows.
            // Ordered, they are refNo, refNo-1 and refNo-2, because a prefix sorts first. So row 0
            // is the whole assessment at 3000, row 1 is an item whose parent is refNo, and row 2
            // carries the payer name.
            var opened = TestDb.Select("SELECT AssessmentRefNo, ParentRefNo, TotalAmount, PayerName FROM CMBS_Service.dbo.AssessmentForPayment WHERE AssessmentRefNo LIKE @r ORDER BY AssessmentRefNo", ("@r", refNo + "%"));
            Assert.Equal(3, opened.Rows.Count);
            Assert.Equal(3000m, opened.Rows[0]["TotalAmount"]);
            Assert.Equal(refNo, opened.Rows[1]["ParentRefNo"]);
            Assert.Equal("Payer " + refNo, opened.Rows[2]["PayerName"]);
        }

        [Fact]
        public void PaymentPostedToTheCollectionServiceLandsInTheLedger()
        {
            var refNo = NewApprovedAssessment();
            // One payment goes against item -2 and one against a reference that no assessment has.
            var paid = "PAY-" + refNo;
            var unknown = "PAY-X-" + refNo;
            // The doubled braces in the interpolated strings produce literal JSON braces; both
            // payments go in one array.
            PostPayments($"[{{\"PaymentRefNumber\":\"{paid}\",\"MerchantCode\":\"2501\",\"AsstReferenceNumber\":\"{refNo}-2\",\"Amount\":1500,\"RevenueName\":\"Business premises\",\"ReceiptNo\":\"RC-{refNo}\"}}," +
                         $"{{\"PaymentRefNumber\":\"{unknown}\",\"MerchantCode\":\"2501\",\"AsstReferenceNumber\":\"NONE-{refNo}\",\"Amount\":10,\"RevenueName\":\"Signage\"}}]");

            Trigger(TakePayments);

            // Only the known payment is awaited; the unknown one is checked after it.
            WaitUntil(() => Count("SELECT COUNT(*) FROM PayaPaymentLedger WHERE PaymentRefNumber = @v", paid) == 1);
            var ledger = TestDb.Select("SELECT AgentUTIN, AssessmentRefNo, Credit, Narration, MinID, ReceiptNo FROM PayaPaymentLedger WHERE PaymentRefNumber = @p", ("@p", paid));
            // AgentUTIN is not in the posted payment, so it must come from the assessment the
            // reference points to.
            Assert.Equal("UTIN-" + refNo, ledger.Rows[0]["AgentUTIN"]);
            Assert.Equal(refNo + "-2", ledger.Rows[0]["AssessmentRefNo"]);
            Assert.Equal(1500m, ledger.Rows[0]["Credit"]);
            Assert.Equal("Payment of Business premises", ledger.Rows[0]["Narration"]);
            Assert.Equal("RC-" + refNo, ledger.Rows[0]["ReceiptNo"]);
            // After recording the payment, the job acknowledges it back on the collection
            // service's Payment row.
            WaitUntil(() => true.Equals(TestDb.Scalar("SELECT Acknowledged FROM CMBS_Service.dbo.Payment WHERE PaymentRefNumber = @p", ("@p", paid))));

            // A payment against no approved assessment stays out of the ledger and is offered again.
            Assert.Equal(0, Count("SELECT COUNT(*) FROM PayaPaymentLedger WHERE PaymentRefNumber = @v", unknown));
            // The unknown payment stays unacknowledged, with a message that names the reference it
            // could not match.
            Assert.Equal("No approved assessment NONE-" + refNo, TestDb.Scalar("SELECT AcknowledgeMessage FROM CMBS_Service.dbo.Payment WHERE PaymentRefNumber = @p AND Acknowledged = 0", ("@p", unknown)));
        }

        [Fact]
        public void ARecordedPaymentOfferedAgainIsNotCreditedTwice()
        {
            var refNo = NewApprovedAssessment();
            var paid = "PAY-" + refNo;
            // A single object is sent this time, paid against the whole assessment reference for
            // its full 3000.
            PostPayments($"{{\"PaymentRefNumber\":\"{paid}\",\"MerchantCode\":\"2501\",\"AsstReferenceNumber\":\"{refNo}\",\"Amount\":3000,\"RevenueName\":\"Assessment\"}}");
            Trigger(TakePayments);
            WaitUntil(() => Count("SELECT COUNT(*) FROM PayaPaymentLedger WHERE PaymentRefNumber = @v", paid) == 1);

            // As if the acknowledgement had been lost: the collection service offers the payment again.
            TestDb.Execute("UPDATE CMBS_Service.dbo.Payment SET Acknowledged = 0 WHERE PaymentRefNumber = @p", ("@p", paid));
            // The second run acknowledges the payment again. The ledger must still hold exactly
            // one row for the PaymentRefNumber.
            Trigger(TakePayments);
            WaitUntil(() => true.Equals(TestDb.Scalar("SELECT Acknowledged FROM CMBS_Service.dbo.Payment WHERE PaymentRefNumber = @p", ("@p", paid))));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM PayaPaymentLedger WHERE PaymentRefNumber = @v", paid));
        }

        [Fact]
        public void TheDashboardAnswersAtPusherWithTheFiveRecurringJobs()
        {
            // SiteClient is disposable; Get returns the status and the html of the page.
            using (var site = new SiteClient())
            {
                var dashboard = site.Get("Pusher");
                Assert.Equal(200, dashboard.Status);
                Assert.Contains("Hangfire Dashboard", dashboard.Html);

                // The recurring page lists every recurring job id.
                var recurring = site.Get("Pusher/recurring");
                foreach (var id in new[] { PushApproved, PushReversals, PushMappedPayers, OpenForPayment, TakePayments })
                {
                    Assert.Contains(id, recurring.Html);
                }
            }
        }

        /// <summary>An approved assessment of agency 1 (code 101) with two items, refNo-1 (1000 at Ikeja) and refNo-2 (2000 at Epe).</summary>
        private static string NewApprovedAssessment()
        {
            // "ASS-" plus 12 hex characters is unique for each call and also keys the payer name
            // and the UTIN.
            var refNo = "ASS-" + Guid.NewGuid().ToString("N").Substring(0, 12);
            // The repository row is approved (IsApproved 1), and its TotalAmount of 3000 is the
            // sum of the two item amounts.
            TestDb.Execute(
                "INSERT INTO AssessRepository (AssReposRefNo, TaxYear, AgentID, AgentUTIN, AgentName, PhoneNO, RevLocAddress, AsstLocation, MinID, InstitutionCode, TotalAmount, Total, IsApproved, Createdby) " +
                "VALUES (@r, '2026', 1, @u, @n, '0803', '1 Test Road', 'Epe', 1, 1, 3000, 3000, 1, 'admin')",
                ("@r", refNo), ("@u", "UTIN-" + refNo), ("@n", "Payer " + refNo));
            // Each tuple gives an item suffix, a revenue, an amount and a location.
            foreach (var (item, revenue, amount, location) in new[] { ("-1", "Signage", 1000m, "Ikeja"), ("-2", "Business premises", 2000m, "Epe") })
            {
                // INSERT ... SELECT takes AssReposID from the repository row just inserted, which
                // links the items to it. If that row were missing, the SELECT would return nothing
                // and no item would be inserted, without an error.
                TestDb.Execute(
                    "INSERT INTO PayerAssessDetails (AssReposID, AssReposRefNo, AgentUTIN, RevenueName, RevenueCode, Alias, LocationName, RevenueRefNo, Amount, Total_Liabilities, TaxYear, MinID, InstitutionCode, Createdby) " +
                    "SELECT AssReposID, @r, @u, @rev, 'R1', 'Level1', @l, @i, @a, @a, '2026', 1, 1, 'admin' FROM AssessRepository WHERE AssReposRefNo = @r",
                    ("@r", refNo), ("@u", "UTIN-" + refNo), ("@rev", revenue), ("@l", location), ("@i", refNo + item), ("@a", amount));
            }
            return refNo;
        }

        /// <summary>Runs a recurring job once, as the dashboard's "Trigger now" button does.</summary>
        internal static void Trigger(string recurringJobId)
        {
            // Relative paths here resolve against SiteClient.Site.
            using (var http = new HttpClient { BaseAddress = SiteClient.Site })
            {
                // "jobs[]" is the form field the Hangfire dashboard's trigger reads, with one
                // value per job id.
                var form = new FormUrlEncodedContent(new[] { new KeyValuePair<string, string>("jobs[]", recurringJobId) });
                // .Result blocks until the response arrives; a failed status fails the test here.
                Assert.True(http.PostAsync("Pusher/recurring/trigger", form).Result.IsSuccessStatusCode);
            }
        }

        private static void PostPayments(string json)
        {
            using (var http = new HttpClient { BaseAddress = Services })
            {
                // The response body becomes the assertion message, so a rejected payment shows the
                // service's own error.
                var response = http.PostAsync("collection/api/collection/payment/Add", new StringContent(json, Encoding.UTF8, "application/json")).Result;
                Assert.True(response.IsSuccessStatusCode, response.Content.ReadAsStringAsync().Result);
            }
        }

        private static int Count(string sql, string value)
        {
            // Convert.ToInt32 accepts whichever numeric type the COUNT scalar comes back as.
            return Convert.ToInt32(TestDb.Scalar(sql, ("@v", value)));
        }

        internal static void WaitUntil(Func<bool> done, int seconds = 60)
        {
            // The loop checks twice a second, up to seconds * 2 times, and stops as soon as done()
            // holds. With the default of 60 that is at most 120 checks.
            for (var waited = 0; waited < seconds * 2 && !done(); waited++)
            {
                Thread.Sleep(500);
            }
            // done() is checked once more, so a job that finishes during the last sleep still
            // passes.
            Assert.True(done(), "The job did not finish in time.");
        }
    }
}
