using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.Core.Models;
using Zaldetor.DataAccess.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MDAServicePusher;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json;

namespace ConsolidatedBillingSystem.Serivces
{
    /// <summary>
    /// Background jobs (Hangfire) that move data between the local database and the outside
    /// services: approved and reversed assessments and mapped payers go to the online service
    /// (ZaldetorWebUrl), assessments open for payment go to the payment validation service, and
    /// payments made against assessments come back from the collection service into the payer
    /// ledger. Each push reads the rows not sent yet, posts them and marks each one the service
    /// accepted; rows it refuses stay unmarked and are sent again on the next run, and the job then
    /// fails with their references so that the Hangfire dashboard shows them. A service that cannot
    /// be reached fails the job the same way. The recurring jobs (HangfireConfig, no arguments) run
    /// for every institution; the jobs a page queues, for the institution it gives.
    /// </summary>
    public class ServiceScheduler
    {
        #region Approved assessments
        /// <summary>
        /// Pushes the approved assessment items of every institution that are not online yet.
        /// </summary>
        public void PushApproveAssessment()
        {
            ForEachInstitution(institution => PushApproveAssessment(institution.InstitutionCode));
        }

        /// <summary>
        /// Pushes the institution's approved assessment items that are not online yet, including
        /// those ResetApprdPayerAsstForPush marked for sending again.
        /// </summary>
        public void PushApproveAssessment(int institutionCode)
        {
            PushAssessmentItems(SelectApprovedAssessmentItems(institutionCode, 0, 0));
        }

        /// <summary>
        /// Pushes the items of one assessment just approved (its AssReposID) of the institution and
        /// ministry.
        /// </summary>
        public void PushAssessment(int assReposId, int institutionCode, int minId)
        {
            PushAssessmentItems(SelectApprovedAssessmentItems(institutionCode, assReposId, minId));
        }

        private static List<AssessmentItemsDl> SelectApprovedAssessmentItems(int institutionCode, int assReposId, int minId)
        {
            var cmd = new SqlCommand("[SelectApprovedAsstForPush]") { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@InstitutionCode", institutionCode);
            cmd.Parameters.AddWithValue("@AssReposID", assReposId);
            cmd.Parameters.AddWithValue("@MinID", minId);
            return CollectionHelper.ConvertDataTable<AssessmentItemsDl>(StoreProcedureHandler.SqlSelect(cmd, Constants.Conn));
        }
        #endregion

        #region Reversed assessments
        /// <summary>
        /// Pushes the reversed assessment items of every institution that are not online yet.
        /// </summary>
        public void PushPayaAssReversalOnline()
        {
            ForEachInstitution(institution => PushPayaAssReversalOnline(institution.InstitutionCode));
        }

        /// <summary>
        /// Pushes the institution's reversed assessment items that are not online yet; they go as
        /// deleted items (IsDeleted, DeletedBy, DateDeleted, ReversalComment), so that the online
        /// service takes them out of the payer's liabilities.
        /// </summary>
        public void PushPayaAssReversalOnline(int institutionCode)
        {
            var cmd = new SqlCommand("[SelectReversedAsstForPush]") { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@InstitutionCode", institutionCode);
            PushAssessmentItems(CollectionHelper.ConvertDataTable<AssessmentItemsDl>(StoreProcedureHandler.SqlSelect(cmd, Constants.Conn)));
        }
        #endregion

        /// <summary>
        /// Posts each item to the online service's api/Assessment, which keeps the item under its
        /// ItemRefNo, and marks the items it accepted as online.
        /// </summary>
        private static void PushAssessmentItems(List<AssessmentItemsDl> items)
        {
            var service = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            var refused = new List<string>();
            foreach (var item in items)
            {
                var response = service.PostToRemoteService("api/Assessment", item);
                if (!IsAccepted(response))
                {
                    refused.Add(item.ItemRefNo);
                    continue;
                }

                var cmd = new SqlCommand("[UpdateAsstItemPushedOnline]") { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@ItemRefNo", item.ItemRefNo);
                StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);
            }

            FailIfRefused("api/Assessment", refused);
        }

        #region Mapped payers
        /// <summary>
        /// Pushes the mapped payers of every institution that were added or edited since they were
        /// last sent.
        /// </summary>
        public void PushSelectMappedPayerOnline()
        {
            ForEachInstitution(institution => PushSelectMappedPayerOnline(institution.InstitutionCode));
        }

        /// <summary>
        /// Pushes the institution's mapped payers that were added or edited since they were last
        /// sent, to the online service's api/MappedPayer, and marks those it accepted.
        /// </summary>
        public void PushSelectMappedPayerOnline(int institutionCode)
        {
            var cmd = new SqlCommand("[SelectMappedPayerForPush]") { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@InstitutionCode", institutionCode);
            var payers = CollectionHelper.ConvertDataTable<MappedPayerDl>(StoreProcedureHandler.SqlSelect(cmd, Constants.Conn));

            var service = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            var refused = new List<string>();
            foreach (var payer in payers)
            {
                var response = service.PostToRemoteService("api/MappedPayer", payer);
                if (!IsAccepted(response))
                {
                    refused.Add(payer.AgentUtin);
                    continue;
                }

                var update = new SqlCommand("[UpdateMappedPayerPushedOnline]") { CommandType = CommandType.StoredProcedure };
                update.Parameters.AddWithValue("@MappedPayerId", payer.MappedPayerId);
                StoreProcedureHandler.ExecuteSqlCommand(update, Constants.Conn);
            }

            FailIfRefused("api/MappedPayer", refused);
        }

        /// <summary>
        /// Removes online the payer's mapping to the ministry, after DeleteMappedPayerLocallyByMinId
        /// removed it here.
        /// </summary>
        public void DeleteEditedPayerOnlineByMinId(string payerUtin, int minId)
        {
            var service = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            var response = service.PostToRemoteService("api/DeleteEditedPayerOnlineByMinId", new { AgentUtin = payerUtin, MinId = minId });
            if (!IsAccepted(response))
            {
                throw new InvalidOperationException($"The online service did not delist payer {payerUtin} from ministry {minId}.");
            }
        }
        #endregion

        #region Harmonized demand notices
        /// <summary>
        /// Marks the institution's harmonized demand notice as printed online.
        /// </summary>
        public void SetPrintedValueOnline(string institutionCode, int harmId)
        {
            var service = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
            var records = service.GetRemoteService<List<HarmonizedDl>>("api/SetHarmPrintedValue/" + institutionCode + "/" + harmId);
            if (records == null || !records.Any())
            {
                throw new InvalidOperationException($"Unable to update the printed value of harmonized notice {harmId} of institution {institutionCode}.");
            }
        }

        /// <summary>
        /// Records that a reminder of the harmonized demand notice was printed today.
        /// </summary>
        public void InsertReminderDate(string institutionCode, int harmId, string assRefNo)
        {
            var cmd = new SqlCommand("[InsertReminderDate]") { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(institutionCode));
            cmd.Parameters.AddWithValue("@HarmID", harmId);
            cmd.Parameters.AddWithValue("@HAssRefNo", assRefNo);
            StoreProcedureHandler.ExecuteSqlCommand(cmd, Constants.Conn);
        }
        #endregion

        #region Payment
        /// <summary>
        /// Sends every institution's approved assessments that are not open for payment yet to the
        /// payment validation service (api/PushAssessmentForPayment), one assessment with its items
        /// at a time, so that payments can be made against their references; marks those it
        /// accepted.
        /// </summary>
        public void TriggerSelectSingleAssTransForPayment()
        {
            ForEachInstitution(institution =>
            {
                var cmd = new SqlCommand("[SelectSingleAssTransForPayment]") { CommandType = CommandType.StoredProcedure };
                cmd.Parameters.AddWithValue("@InstitutionCode", institution.InstitutionCode);
                var rows = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn).Rows.Cast<DataRow>();

                var service = new HttpServiceWrapper(Global.Configs.PaymentValidationApiUrl);
                var refused = new List<string>();
                foreach (var assessment in rows.GroupBy(row => Convert.ToString(row["ParentAssRefNo"])))
                {
                    var first = assessment.First();
                    var items = assessment.Select(row => new PushAllAsstOnlineForPaymentDl.PushChildAsstForPayDl
                    {
                        AssessmentRefNo = Convert.ToString(row["ItemRefNo"]),
                        PayerName = Convert.ToString(row["PayerName"]),
                        Telephone = Convert.ToString(row["Telephone"]),
                        Address = Convert.ToString(row["Address"]),
                        TotalAmount = Convert.ToDecimal(row["Amount"]),
                        Narration = Convert.ToString(row["Narration"]),
                        RevenueCode = Convert.ToString(row["RevenueCode"]),
                        RevenueName = Convert.ToString(row["RevenueName"])
                    }).ToList();
                    var parent = new PushAllAsstOnlineForPaymentDl.PushParentAsstForPayDl
                    {
                        AssessmentRefNo = assessment.Key,
                        PayerName = Convert.ToString(first["PayerName"]),
                        Telephone = Convert.ToString(first["Telephone"]),
                        Address = Convert.ToString(first["Address"]),
                        TotalAmount = items.Sum(x => x.TotalAmount),
                        Narration = Convert.ToString(first["AsstNarration"]),
                        PushChildAsstForPayDl = items
                    };

                    var response = service.PostToRemoteService("api/PushAssessmentForPayment", parent);
                    var answer = response.IsSuccessStatusCode ? ReadAnswer<ResponseMessage<object>>(response) : null;
                    if (answer == null || !answer.IsSuccessful)
                    {
                        refused.Add(assessment.Key);
                        continue;
                    }

                    var update = new SqlCommand("[UpdateAsstPushedForPayment]") { CommandType = CommandType.StoredProcedure };
                    update.Parameters.AddWithValue("@InstitutionCode", institution.InstitutionCode);
                    update.Parameters.AddWithValue("@AssessmentRefNo", assessment.Key);
                    StoreProcedureHandler.ExecuteSqlCommand(update, Constants.Conn);
                }

                FailIfRefused("api/PushAssessmentForPayment", refused);
            });
        }

        /// <summary>
        /// Fetches from the collection service, for every institution, the payments made against an
        /// assessment that were not acknowledged yet, credits each one to the payer ledger, and
        /// acknowledges them all with the outcome of each; the collection service keeps offering a
        /// payment until it is acknowledged with Status true. A payment against a demand notice (made on
        /// the online service) is credited to the notice's payer over the agencies of the notice's items.
        /// </summary>
        public void TriggerPaymentWithAsstFromCollection()
        {
            ForEachInstitution(institution =>
            {
                var service = new HttpServiceWrapper(Global.Configs.CollectionUrl);
                var headers = new Dictionary<string, string>
                {
                    { "MerchantCode", institution.StateId },
                    { "AppName", Global.Configs.AppName }
                };
                var notification = service.GetRemoteService<PaymentNotificationRequestDl>("api/collection/payment/GetPaymentWithAsst/", headers);
                if (notification == null)
                {
                    throw new InvalidOperationException($"The collection service gave no payments list for merchant {institution.StateId}.");
                }

                if (notification.Payments == null || notification.Payments.Count == 0)
                {
                    return;
                }

                var online = new HttpServiceWrapper(Global.Configs.ZaldetorWebUrl);
                var notices = ErrorLog.ExceptionLogging.DemandNotices(online, institution.InstitutionCode.ToString())
                    .ToDictionary(notice => notice.HAssRefNo);
                var acknowledgement = new PaymentNotificationReponse
                {
                    MerchantCode = institution.StateId,
                    Payments = new List<CollectionReportResponseDto>()
                };
                foreach (var payment in notification.Payments)
                {
                    var cmd = new SqlCommand("[InsertPayaPaymentLedgerFromCollection]") { CommandType = CommandType.StoredProcedure };
                    cmd.Parameters.AddWithValue("@MerchantCode", institution.InstitutionCode);
                    cmd.Parameters.AddWithValue("@AssessmentRefNo", payment.AsstReferenceNumber);
                    cmd.Parameters.AddWithValue("@PaymentRefNumber", payment.PaymentRefNumber);
                    cmd.Parameters.AddWithValue("@ReceiptNo", (object)payment.ReceiptNo ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@PaymentDate", payment.PaymentDate);
                    cmd.Parameters.AddWithValue("@Narration", "Payment of " + payment.RevenueName);
                    cmd.Parameters.AddWithValue("@Credit", payment.Amount);
                    cmd.Parameters.AddWithValue("@CreatedBy", Global.Configs.AppName);
                    notices.TryGetValue(payment.AsstReferenceNumber, out var notice);
                    cmd.Parameters.AddWithValue("@AgentUTIN", (object)notice?.AgentUtin ?? DBNull.Value);
                    cmd.Parameters.AddWithValue("@HarmItems", notice == null ? (object)DBNull.Value : JsonConvert.SerializeObject(
                        online.GetRemoteService<List<HarmonizedDl>>("api/DisplayDetailsHarmGenerated/" + institution.InstitutionCode + "/" + notice.HarmId + "/" + notice.TaxYear)
                            .Select(item => new { item.ItemRefNo, item.TotalLiabilities })));
                    var result = StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);

                    var recorded = result.Rows.Count > 0 && Convert.ToInt32(result.Rows[0]["ResponseCode"]) == 1;
                    acknowledgement.Payments.Add(new CollectionReportResponseDto
                    {
                        PaymentRefNumber = payment.PaymentRefNumber,
                        Status = recorded,
                        StatusMessage = recorded ? "Payment recorded" : "No approved assessment " + payment.AsstReferenceNumber
                    });
                }

                service.PostToRemoteService("api/collection/payment/AcknowledgePaymentWithAsst/", acknowledgement).EnsureSuccessStatusCode();
            });
        }
        #endregion

        /// <summary>
        /// Runs the action for every institution that is not deleted. An institution that fails does
        /// not stop the others; the failures are thrown together at the end.
        /// </summary>
        private static void ForEachInstitution(Action<Institution> action)
        {
            var institutions = new InstitutionServices().Institution_List(new Institution());
            if (institutions == null)
            {
                throw new InvalidOperationException("The list of institutions could not be read.");
            }

            var failures = new List<Exception>();
            foreach (var institution in institutions.Where(x => !x.IsDeleted))
            {
                try
                {
                    action(institution);
                }
                catch (Exception ex)
                {
                    failures.Add(ex);
                }
            }

            if (failures.Count > 0)
            {
                throw new AggregateException(failures);
            }
        }

        /// <summary>
        /// True when the online service answered with success and a MessageClass whose StatusId is 1.
        /// </summary>
        private static bool IsAccepted(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                return false;
            }

            var answer = ReadAnswer<MessageClass>(response);
            return answer != null && answer.IsSuccessful;
        }

        private static T ReadAnswer<T>(HttpResponseMessage response)
        {
            return JsonConvert.DeserializeObject<T>(response.Content.ReadAsStringAsync().Result);
        }

        private static void FailIfRefused(string servicePath, List<string> refused)
        {
            if (refused.Count > 0)
            {
                throw new InvalidOperationException($"{servicePath} refused {refused.Count} record(s): {string.Join(", ", refused)}; they are sent again on the next run.");
            }
        }
    }
}
