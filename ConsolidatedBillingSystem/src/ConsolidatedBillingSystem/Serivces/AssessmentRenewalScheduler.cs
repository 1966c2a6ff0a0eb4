/*
 * Approves a payer's pending renewal assessments automatically and posts each approved one to the
 * payment ledger; it also has a helper that renders a report to a PDF file. AssessPayerAppist is
 * the entry point. It stores the caller's institution, ministry and user values in fields, fetches
 * a list of records into payerAssAppList, and hands off to the approval loop. The loop records an
 * approval for each record and, on success, calls the ledger step. That step reads the approved
 * rows through a stored procedure and, for each row, inserts a payment-history entry and then
 * updates the mapped payer table. The private methods read the fields set by the entry point, so
 * they rely on it having run first.
 */
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.ErrorLog;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using Telerik.Reporting;
using Telerik.Reporting.Processing;
using System.IO;
using Zaldetor.DataAccess.Entity;

namespace ConsolidatedBillingSystem.Serivces
{
    public class AssessmentRenewalScheduler
    {
        /// <summary>
        /// Module identifier stamped on every approval record; it is parsed to int each time an
        /// ApprovalDetail is built.
        /// </summary>
        private readonly string moduleID = "5";
        private int institutionCode;
        private int minId;
        /// <summary>
        /// createdBy and createdById are overwritten from each record in the approval loop, so
        /// after a run they hold the last record's values.
        /// </summary>
        private int createdById;
        private string createdBy = "";
        private string username = "";
        private int userId;
        private int userlevelId;
        /// <summary>
        /// Holds the records fetched for the current run: AssessPayerAppist sets it, the approval
        /// loop iterates it, and a run that reports success sets it back to null.
        /// </summary>
        public List<AssessRepository> payerAssAppList = new List<AssessRepository>();


        #region Load payerAssApprovals
        /// <summary>
        /// getVirtualParameter is the user level compared against the configured non-assessment
        /// level to choose which list to fetch, while userLevelID is stored separately as the level
        /// written on each approval. The fields below must be assigned before the loop runs,
        /// because the private methods read them instead of taking arguments.
        /// </summary>
        public void AssessPayerAppist(string getVirtualParameter, string payerUtin, int institucode, int minID, int userID, string userName, int userLevelID)

        {
            var message = new MessageClass();
            institutionCode = institucode;
            minId = minID;
            userId = userID;
            username = userName;
            userlevelId = userLevelID;

            try
            {

                string myUserLevelId = getVirtualParameter;
                string nonAsstAppUserLevelId = Global.Configs.NonAsstAppUserLevelId;

                // Matching the configured level fetches non-assessment records (AssessmentType
                // "NonAsst") for the institution; any other level takes the else branch, which
                // fetches automatic-renewal records for this payer.
                if (myUserLevelId == nonAsstAppUserLevelId)
                {
                    // fetch all records and process
                    var vwAssessRepos = new AssessRepository
                    {
                        MinId = minID,
                        InstitutionCode = institucode,
                        AgentUtin = payerUtin,
                        AssessmentType = "NonAsst"
                    };
                    var vwAssessRepos1 = new AssessRepositoryService();
                    var vwList1 = vwAssessRepos1.AssessRepository_RenewalListApproval(vwAssessRepos, institucode);
                    // A null list skips processing and leaves payerAssAppList holding whatever it
                    // held before.
                    if (vwList1 != null)
                    {
                        payerAssAppList = vwList1;
                        message = GetSelectedTrueRecordsForAutomaticApproval();
                        if (message.IsSuccessful)
                        {
                            //reset the same list of non assessment back to null
                            payerAssAppList = null;
                        }
                    }
                }
                else
                {
                    //fetch only assessment for the specified payer and proceess the records
                    AssessRepository vwAssessReposAllUnApp = new AssessRepository
                    {
                        MinId = minID,
                        InstitutionCode = institucode,
                        AgentUtin = payerUtin,
                    };
                    AssessRepositoryService vwAssessRepos11 = new AssessRepositoryService();
                    // The literal 1 and payerUtin are passed alongside the filter object, and
                    // unlike the first branch this filter sets no AssessmentType.
                    var vwList2 = vwAssessRepos11.AssessRepository_AutomaticRenewalListForApproval(vwAssessReposAllUnApp, Convert.ToInt32(1), payerUtin);
                    if (vwList2 != null)
                    {
                        payerAssAppList = vwList2;
                        message = GetSelectedTrueRecordsForAutomaticApproval();
                        // On an unsuccessful result the method returns with the fetched list still
                        // held in payerAssAppList; only success clears it.
                        if (!message.IsSuccessful)
                            return;
                        payerAssAppList = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Each failure builds a new Serilog logger that writes to the "Logs" table through
                // Constants.Conn, then logs the exception output at Fatal with the request URL.
                var loggerConfigurtaion = new LoggerConfiguration();
                ILogger logger = loggerConfigurtaion.WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                string output = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {output}");
                message.StatusId = -1;
                message.StatusMessage = ex.Message;
            }
        }
        #endregion

        /// <summary>
        /// Walks payerAssAppList, writing an approved ApprovalDetail for each record and running
        /// the ledger step for each one the approval service accepts. The returned message is
        /// whatever the last record produced: with three records where only the third fails, the
        /// caller sees that failure even though the first two were approved and posted. An empty
        /// list returns a fresh MessageClass.
        /// </summary>
        private MessageClass GetSelectedTrueRecordsForAutomaticApproval()
        {
            var message = new MessageClass();
            try
            {
                foreach (AssessRepository item in payerAssAppList)
                {

                    var hiddenrepidval = item.AssReposId;
                    
                        // The record id is converted to long and used both as RecordApproveId and
                        // as the id passed to the approval service and the ledger step.
                        hiddenrepidval = Convert.ToInt64(hiddenrepidval);
                        createdBy = item.Createdby;
                        createdById = item.CreatedById;
                        

                        // ApprovalStatus is always true here. The approver is the scheduler's user
                        // (userId, username, userlevelId), and the creator comes from the record
                        // itself.
                        var vwComments = new ApprovalDetail
                        {
                            CreatedBy = createdBy,
                            MinId = minId,
                            RecordApproveId = Convert.ToInt64(hiddenrepidval),
                            CreatedById = createdById,
                            ApprovalId = userId,
                            ApprovalBy = username,
                            ModuleId = Convert.ToInt32(moduleID),
                            AssReposRefNo = item.AssReposRefNo,
                            TaxYearID = item.TaxYearId,
                            ApprovalStatus = true,
                            AssessmentYear = Convert.ToInt32(item.Year),
                            UserLevelID = userlevelId,
                        };

                        AssessRepository vwAssessmentApprovalModule = new AssessRepository();
                        var approvalproc = new ApprovalDetailService();
                        // A new, empty AssessRepository is passed as the third argument; ret
                        // carries Status and ErrMsg back from the approval call.
                        var ret = approvalproc.AssessPayerApprovalDetails(vwComments, Convert.ToInt64(hiddenrepidval), vwAssessmentApprovalModule);

                        if (ret != null && ret.Status)
                        {
                            message.StatusId = 1;
                            message.StatusMessage = ret.ErrMsg;
                            // The ledger step's message replaces the status just set, so on
                            // success the result reflects the ledger posting rather than the
                            // approval.
                            message = GetPayaAsstDetailsForLedger(Convert.ToInt64(hiddenrepidval));
                        }
                        else
                        {
                            message.StatusId = -1;
                            message.StatusMessage = ret.ErrMsg;
                        }
                    

                }
            }
            catch (Exception ex)
            {
                var loggerConfigurtaion = new LoggerConfiguration();
                ILogger logger = loggerConfigurtaion.WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                string output = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {output}");
                message.StatusId = -1;
                message.StatusMessage = ex.Message;
            }

            return message;
        }

        //Inserting the PaymentHistory and Updating the Mapped Table
        private MessageClass GetPayaAsstDetailsForLedger(long hiddenrepidval)
        {
            // Reads the rows produced for one approved record, filtered by record id and the
            // institution and ministry fields, and maps them to PayerAssDetailsForLedger.
            var message = new MessageClass();
            var cmd = new SqlCommand("dbo.SelectApprovedGeneratedAsst");
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@AssReposID", hiddenrepidval);
            cmd.Parameters.AddWithValue("@InstitutionCode", institutionCode);
            cmd.Parameters.AddWithValue("@MinID", minId);
            var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
            var records = dt.Rows.Cast<DataRow>().ToList();
            var collection = (records).ConvertTo<PayerAssDetailsForLedger>();


            // Each row is posted first and its payer's mapped table is updated second. The
            // returned message comes from the last InsertPaymentHistory call, and zero rows return
            // an empty MessageClass. The update's outcome is never passed back.
            foreach (var item in collection)
            {
                var hiddenasstRefNo = item.AssReposRefNo;
                var hiddenunpaid = item.OutStandingLiabilities;
                var hiddenlevel = item.Alias;
                var hiddenAgentUtin = item.AgentUTIN;
                var hiddenRevName = item.RevenueName;
                var hiddenPayerAssDetailId = item.PayerAssDetailID;


                message = InsertPaymentHistory(hiddenAgentUtin, hiddenasstRefNo, hiddenlevel, hiddenRevName, hiddenunpaid, hiddenPayerAssDetailId, item.Createdby);
                SelectAndUpdateMappedPayerTblOnline(institutionCode, hiddenAgentUtin);
            }
            return message;
        }
        /// <summary>
        /// Posts one debit line through the InsertPayaPaymentLedger stored procedure. Its
        /// ResponseCode becomes StatusId, or -1 when the code is missing or the call throws.
        /// </summary>
        private MessageClass InsertPaymentHistory(string hiddenAgentUtin, string hiddenasstRefNo, string hiddenlevel, string hiddenRevName, decimal? hiddenunpaid, long? hiddenPayerAssDetailId, string dbCreatedBy)
        {
            var message = new MessageClass();
            try
            {
                int instCode = institutionCode;
                int minID = minId;

                SqlCommand cmd = new SqlCommand("[InsertPayaPaymentLedger]");
                cmd.CommandType = CommandType.StoredProcedure;
                // create other required variables for (ATML) params for the stored procedure definition.
                cmd.Parameters.AddWithValue("@MerchantCode", instCode);
                cmd.Parameters.AddWithValue("@AgentUTIN", hiddenAgentUtin.ToString());
                cmd.Parameters.AddWithValue("@MinID", minID);
                cmd.Parameters.AddWithValue("@AssessmentRefNo", hiddenasstRefNo.ToString());
                // Narration joins level and revenue name; for example, level "A" and revenue "B"
                // give "A of B".
                cmd.Parameters.AddWithValue("@Narration", hiddenlevel + " of " + hiddenRevName.ToString());
                // Debit is sent as text: a null amount formats as an empty string, and 1500.75
                // becomes "1500.75" under a dot-decimal culture.
                cmd.Parameters.AddWithValue("@Debit", string.Format("{0}", hiddenunpaid));
                cmd.Parameters.AddWithValue("@CreatedBy", dbCreatedBy ?? "");
                cmd.Parameters.AddWithValue("@PayerAssDetailId", hiddenPayerAssDetailId);

                var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                var tab = dt;
                // Convert.ToString turns a DBNull ResponseCode into an empty string, so a null
                // code falls through to -1. A table with no rows throws on Rows[0] and reaches the
                // catch, which also sets -1.
                if (tab != null && !string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["ResponseCode"])))
                {
                    int? respCode = (int?)tab.Rows[0]["ResponseCode"];
                    message.StatusId = (int)respCode;
                }
                else
                {
                    message.StatusId = -1;
                }   
            }
            catch (Exception ex)
            {
                var loggerConfigurtaion = new LoggerConfiguration();
                ILogger logger = loggerConfigurtaion.WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                string output = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {output}");
                message.StatusId = -1;
                message.StatusMessage = ex.Message;

            }
            return message;
        }
        /// <summary>
        /// Calls UpdateMappedPayerTblOnline for one payer. Its ResponseCode is read into a local
        /// message that is not returned, so failures show up only in the log.
        /// </summary>
        private void SelectAndUpdateMappedPayerTblOnline(int instCode,string payerUtin)
        {
            var message = new MessageClass();
            int instCode1 = instCode;
            try
            {
                SqlCommand cmd = new SqlCommand("[UpdateMappedPayerTblOnline]");
                cmd.CommandType = CommandType.StoredProcedure;
                // create other required variables for (ATML) params for the stored procedure definition.
                cmd.Parameters.AddWithValue("@InstitutionCode", instCode1);
                cmd.Parameters.AddWithValue("@AgentUTIN", payerUtin);

                var dt = MyOwnDBUtility.StoreProcedureHandler.SqlSelect(cmd, Constants.Conn);
                Console.WriteLine(dt);
                var tab = dt;
                if (tab != null && !string.IsNullOrEmpty(Convert.ToString(dt.Rows[0]["ResponseCode"])))
                {
                    int? respCode = (int?)tab.Rows[0]["ResponseCode"];
                    message.StatusId = (int)respCode;
                }
                else
                {
                    message.StatusId = -1;
                }
            }
            catch (Exception ex)
            {
                var loggerConfigurtaion = new LoggerConfiguration();
                ILogger logger = loggerConfigurtaion.WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                string output = ex.Output();
                logger.Fatal($"An Exception Error as occurred in an Application Url ({HttpContext.Current.Request.Url}) with the following details : - {output}");
                message.StatusId = -1;
                message.StatusMessage = ex.Message;
            }
        }


        /// <summary>
        /// Renders the report type named by assemblyName as PDF, with merchant code and transaction
        /// id as its two parameters, writes the bytes to filename and returns that same path. It
        /// reads none of the class's fields, so it needs no prior call.
        /// </summary>
        public string ExportAssessmentNoticeToPdf(string assemblyName, string merchantCode, string transactionId, string filename)
        {
            var reportProcessor = new ReportProcessor();

            var reportSource = new TypeReportSource();

            reportSource.TypeName = assemblyName;

            reportSource.Parameters.Add(new Telerik.Reporting.Parameter("ParamMerchantCode", merchantCode));
            reportSource.Parameters.Add(new Telerik.Reporting.Parameter("ParamTransactionId", transactionId));

            var result = reportProcessor.RenderReport("PDF", reportSource, null);
            // File.WriteAllBytes creates the file or overwrites an existing one; an I/O error here
            // is not caught in this method.
            File.WriteAllBytes(filename, result.DocumentBytes);

            return filename;


        }

    }
}
