/*
 * Runs stored procedures for payer assessment detail rows: insert-or-update, delete, listing by
 * id, listing disapproved assessments, and listing a payment ledger. Every method follows the same
 * sequence on members inherited from DaBaseClass. ConfigureConnection names the procedure,
 * SetSqlParameterValue binds the inputs, and Db then runs DbCmd either as a non-query or through
 * Reader, whose rows are mapped column by column with GetSqlParameterValue. Exceptions are caught
 * and recorded as ErrMsg and ErrId -1 on an entity object. The finally block sets Db and DbCmd to
 * null, so each call configures its own command from scratch.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// The class declares no fields of its own. Its methods share Db, DbCmd and Reader from the
    /// base class, and each call overwrites and then clears them, so two overlapping calls on one
    /// instance would overwrite each other's command.
    /// </summary>
    public class DaPayerAssessDetails : DaBaseClass
    {
        /// <summary>
        /// This method will chake if Payer Assess Details exist and add it if it does not or 
        /// modify the detail if it exist and return the Payer Assess Details.
        /// </summary>
        /// <param name="cPayerAssessDetails"></param>
        /// <returns></returns>
        public PayerAssessDetails PayerAssessDetails_InsertOrUpdate(PayerAssessDetails cPayerAssessDetails)
        {
            try
            {
                // This call must come before any parameter binding or execution, because the
                // previous call's finally block left Db and DbCmd null.
                this.ConfigureConnection("usp_PayerAssessDetails_InsertOrUpdate", Constants.Conn);
                // The parameter names must match the procedure's parameters. The id is sent
                // together with the values, and whether a row is added or changed is decided
                // inside the procedure, not here.
                this.SetSqlParameterValue("PayerAssDetailID", cPayerAssessDetails.PayerAssDetailId);
                this.SetSqlParameterValue("AssReposID", cPayerAssessDetails.AssReposId);
                this.SetSqlParameterValue("RevenueID", cPayerAssessDetails.RevenueId);
                this.SetSqlParameterValue("RevenueName", cPayerAssessDetails.RevenueName);
                this.SetSqlParameterValue("Amount", cPayerAssessDetails.Amount);
                // The non-query result is ignored and no output parameter is read. The returned
                // object therefore holds only what the caller put in it, plus error fields if the
                // call failed.
                this.Db.ExecuteNonQuery(this.DbCmd);
            }
            catch (Exception ex)
            {
                // Failure is reported on the same object instead of by throwing, so callers must
                // check ErrId for -1 rather than wrap the call in a try block.
                cPayerAssessDetails.ErrMsg = ex.Message;
                cPayerAssessDetails.ErrId = -1;
            }
            finally
            {
                // Clearing in finally covers both the success path and the failure path, which
                // leaves the instance ready for the next ConfigureConnection.
                this.Db = null;
                this.DbCmd = null;
            }
            // The argument object itself is returned, whether the call succeeded or failed.
            return cPayerAssessDetails;
        }
        /// <summary>
        /// This method will chake if Payer Assess Details exist and delete it if it does.
        /// </summary>
        /// <param name="cPayerAssessDetails"></param>
        /// <returns></returns>
        public PayerAssessDetails PayerAssessDetails_Delete(PayerAssessDetails cPayerAssessDetails)
        {
            try
            {
                this.ConfigureConnection("usp_PayerAssessDetails_Delete", Constants.Conn);
                // Only the id is bound, so the procedure identifies the row solely by
                // PayerAssDetailId.
                this.SetSqlParameterValue("PayerAssDetailID", cPayerAssessDetails.PayerAssDetailId);
                this.Db.ExecuteNonQuery(this.DbCmd);
            }
            catch (Exception ex)
            {
                cPayerAssessDetails.ErrMsg = ex.Message;
                cPayerAssessDetails.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            return cPayerAssessDetails;
        }
        /// <summary>
        /// This method will get all Payer Assess Details and add it to a list or 
        /// return a list of a specified Payer Assess Details.
        /// </summary>
        /// <param name="cPayerAssessDetails"></param>
        /// <returns></returns>
        public List<PayerAssessDetails> PayerAssessDetails_List(PayerAssessDetails cPayerAssessDetails)
        {
            // The list is created before any database work. A failure therefore returns an empty
            // or partly filled list rather than null.
            List<PayerAssessDetails> PayerAssessDetailsList = null;
            try
            {
                PayerAssessDetailsList = new List<PayerAssessDetails>();
                this.ConfigureConnection("usp_PayerAssessDetails_List", Constants.Conn);
                this.SetSqlParameterValue("PayerAssDetailID", cPayerAssessDetails.PayerAssDetailId, true);
                // Configure output parameters
                // sNone in this release
                // Obligatory for data readers
                using (this.Reader = this.Db.ExecuteReader(this.DbCmd))
                {
                    // Each Read moves to the next result row, and the getters below read the
                    // current row by column name. Those names must match the result set the
                    // procedure returns.
                    while (this.Reader.Read())
                    {
                        // Only these five properties are filled. Any other property of the new
                        // object keeps its default value.
                        PayerAssessDetails cPayerAssessDetailsData = new PayerAssessDetails()
                        {
                            PayerAssDetailId= this.GetSqlParameterValue<int>("PayerAssDetailID"),
                            AssReposId = this.GetSqlParameterValue<int>("AssReposID"),
                            RevenueId= this.GetSqlParameterValue<int>("RevenueID"),
                            RevenueName = this.GetSqlParameterValue<string>("RevenueName"),
                            Amount = this.GetSqlParameterValue<decimal>("Amount")
                        };
                        PayerAssessDetailsList.Add(cPayerAssessDetailsData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error goes onto the caller's argument object, not onto the returned list. A
                // caller that gets an empty list can tell "no rows" from "failed" by checking the
                // argument's ErrId.
                cPayerAssessDetails.ErrMsg = ex.Message;
                cPayerAssessDetails.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            // If the reader throws midway, the rows read before the error remain in the returned
            // list.
            return PayerAssessDetailsList;
        }
        /// <summary>
        /// This method will get all the Payer Assess Details rejected.
        /// </summary>
        /// <param name="minId"></param>
        /// <returns></returns>
        public List<PayerAssessDetails> PayerAssessDisapproved_List(string minId = null)
        {
            // No entity is passed in, so this local object only receives the error and is then
            // discarded. A failure reaches the caller only as an empty or short list.
            PayerAssessDetails cPayerAssessDetails = new PayerAssessDetails();
            List<PayerAssessDetails> PayerAssessDetailsList = null;
            try
            {
                PayerAssessDetailsList = new List<PayerAssessDetails>();
                this.ConfigureConnection("uspDisapprovedAssessment", Constants.Conn);
                // When minId is null or empty, MinID is not bound at all, so the procedure gets no
                // MinID value from this code. Any non-empty string is passed through as text.
                if (!string.IsNullOrEmpty(minId)) { this.SetSqlParameterValue("MinID", minId, true); }
                // Configure output parameters
                // sNone in this release
                // Obligatory for data readers
                using (this.Reader = this.Db.ExecuteReader(this.DbCmd))
                {
                    while (this.Reader.Read())
                    {
                        // This maps fifteen columns per row, several more than
                        // PayerAssessDetails_List reads. The procedure's result set must supply
                        // every one of these column names.
                        PayerAssessDetails cPayerAssessDetailsData = new PayerAssessDetails()
                        {
                            AssReposId = this.GetSqlParameterValue<int>("AssReposID"),
                            AgentID = this.GetSqlParameterValue<long>("AgentID"),
                            AgentUTIN = this.GetSqlParameterValue<string>("AgentUTIN"),
                            AgentName = this.GetSqlParameterValue<string>("AgentName"),
                            RevenueName = this.GetSqlParameterValue<string>("RevenueName"),
                            Alias = this.GetSqlParameterValue<string>("Alias"),
                            RevenueRefNo = this.GetSqlParameterValue<string>("RevenueRefNo"),
                            RevLocAddress = this.GetSqlParameterValue<string>("RevLocAddress"),
                            Amount = this.GetSqlParameterValue<decimal>("Amount"),
                            UnpaidLiabilities = this.GetSqlParameterValue<decimal>("UnpaidLiabilities"),
                            Createdby = this.GetSqlParameterValue<string>("Createdby"),
                            CreatedDate = this.GetSqlParameterValue<DateTime>("CreatedDate"),
                            DisapproveComment = this.GetSqlParameterValue<string>("DisapproveComment"),
                            MinID = this.GetSqlParameterValue<int>("MinID"),
                            IsDeleted = this.GetSqlParameterValue<bool>("IsDeleted"),
                        };
                        PayerAssessDetailsList.Add(cPayerAssessDetailsData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error fields are written to the discarded local object, so the message is
                // lost to the caller.
                cPayerAssessDetails.ErrMsg = ex.Message;
                cPayerAssessDetails.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            return PayerAssessDetailsList;
        }
        /// <summary>
        /// This method will get all the Payer Paymently Ledger.
        /// </summary>
        /// <param name="minId"></param>
        /// <param name="agentUTIN"></param>
        /// <returns></returns>
        public List<PayaPaymentLedger> PayerPaymentLedger_List(string minId = null, string agentUTIN = null)
        {
            // As in PayerAssessDisapproved_List, this object only absorbs an error and is never
            // returned.
            PayaPaymentLedger cPaymentLedger = new PayaPaymentLedger();
            List<PayaPaymentLedger> PayaPaymentLedgerList = null;

            try
            {
                PayaPaymentLedgerList = new List<PayaPaymentLedger>();
                this.ConfigureConnection("usp_BindPayaPaymentLedger", Constants.Conn);
                // MerchantCode is always bound, with a null value, while MinID and AgentUTIN are
                // bound only when supplied. For example, PayerPaymentLedger_List("5") sends
                // MerchantCode and MinID but no AgentUTIN.
                this.SetSqlParameterValue("MerchantCode", null, true);
                if (!string.IsNullOrEmpty(minId)) { this.SetSqlParameterValue("MinID", minId, true); }
                if (!string.IsNullOrEmpty(agentUTIN)) { this.SetSqlParameterValue("AgentUTIN", agentUTIN, true); }

                // Configure output parameters
                // sNone in this release
                // Obligatory for data readers
                using (this.Reader = this.Db.ExecuteReader(this.DbCmd))
                {
                    while (this.Reader.Read())
                    {
                        // Each ledger row carries Credit, Debit and Balance exactly as the
                        // procedure returns them. No arithmetic or check on these figures is done
                        // here.
                        PayaPaymentLedger cPaymentLedgerData = new PayaPaymentLedger()
                        {
                            PPayID = this.GetSqlParameterValue<long>("PPayID"),
                            AgentID = this.GetSqlParameterValue<long>("AgentID"),
                            AgentUTIN = this.GetSqlParameterValue<string>("AgentUTIN"),
                            AgentName = this.GetSqlParameterValue<string>("AgentName"),
                            AssessmentRefNo = this.GetSqlParameterValue<string>("AssessmentRefNo"),
                            Credit = this.GetSqlParameterValue<decimal>("Credit"),
                            Debit = this.GetSqlParameterValue<decimal>("Debit"),
                            Balance = this.GetSqlParameterValue<decimal>("Balance"),
                            Narration = this.GetSqlParameterValue<string>("Narration"),
                            MinName = this.GetSqlParameterValue<string>("MinName"),
                            CreatedBy = this.GetSqlParameterValue<string>("CreatedBy"),
                            CreatedDate = this.GetSqlParameterValue<DateTime>("CreatedDate"),
                            DeletedBy = this.GetSqlParameterValue<string>("DeletedBy"),
                            MinID = this.GetSqlParameterValue<int>("MinID"),
                            IsDeleted = this.GetSqlParameterValue<bool>("IsDeleted"),
                            PayerAssDetailID = this.GetSqlParameterValue<long>("PayerAssDetailID"),
                            DateDeleted = this.GetSqlParameterValue<DateTime>("DateDeleted"),
                        };
                        PayaPaymentLedgerList.Add(cPaymentLedgerData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error recorded here never reaches the caller, who sees only the list
                // returned below.
                cPaymentLedger.ErrMsg = ex.Message;
                cPaymentLedger.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            // A failed or empty query both yield an empty list, and no error indicator comes back
            // with it.
            return PayaPaymentLedgerList;
        }
    }
}
