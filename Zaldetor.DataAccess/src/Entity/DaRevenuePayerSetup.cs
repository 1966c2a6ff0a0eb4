/*
 * Reads and writes revenue payer setup records through stored procedures, using connection and
 * command state inherited from DaBaseClass. Each method follows the same order:
 * ConfigureConnection names the procedure, SetSqlParameterValue attaches inputs, then Db runs
 * DbCmd either as a non-query or as a reader whose rows become RevenuePayerSetup objects. Failures
 * are caught rather than thrown. Most methods write the exception message and an ErrId of -1 onto
 * the RevenuePayerSetup passed in. The finally blocks clear Db and DbCmd so the next call starts
 * from a fresh ConfigureConnection.
 */
using Microsoft.Practices.EnterpriseLibrary.Data;
using Zaldetor.Core.Entity;
using System;
using System.Collections.Generic;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// Db, DbCmd and Reader are shared instance fields from DaBaseClass, so one instance should run
    /// only one of these methods at a time; a second call would overwrite the command being built
    /// by the first.
    /// </summary>
    public class DaRevenuePayerSetup : DaBaseClass
    {

        /// <summary>
        /// Sends every field of the setup to a single procedure that decides between insert and
        /// update. It returns the same instance it was given, with ErrMsg and ErrId set only when
        /// the call fails.
        /// </summary>
        public RevenuePayerSetup RevenuePayerSetup_InsertOrUpdate(RevenuePayerSetup cRevenuePayerSetup)
        {
            try
            {
                // Must run before any SetSqlParameterValue call, because the parameters are
                // attached to the DbCmd that this call prepares.
                ConfigureConnection("usp_RevenuePayerSetup_InsertOrUpdate", DataAccess.Utils.Constants.Conn);
                SetSqlParameterValue("RevPayerID", cRevenuePayerSetup.RevPayerId);
                SetSqlParameterValue("Total", cRevenuePayerSetup.Total);
                SetSqlParameterValue("RevLocID", cRevenuePayerSetup.RevLocId);
                SetSqlParameterValue("AgentID", cRevenuePayerSetup.AgentId);
                SetSqlParameterValue("MinID", cRevenuePayerSetup.MinId);
                SetSqlParameterValue("CategoryType", cRevenuePayerSetup.CategoryType);
                SetSqlParameterValue("CategoryName", cRevenuePayerSetup.CategoryName);
                SetSqlParameterValue("AgentName", cRevenuePayerSetup.AgentName);
                SetSqlParameterValue("Createdby", cRevenuePayerSetup.Createdby);
                SetSqlParameterValue("DateCreated", cRevenuePayerSetup.DateCreated);
                SetSqlParameterValue("IsDeleted", cRevenuePayerSetup.IsDeleted);
                SetSqlParameterValue("LastModifiedBy", cRevenuePayerSetup.LastModifiedBy);
                SetSqlParameterValue("LastDateModified", cRevenuePayerSetup.LastDateModified);
                SetSqlParameterValue("IsApproved", cRevenuePayerSetup.IsApproved);
                SetSqlParameterValue("MaxApprovedCount", cRevenuePayerSetup.MaxApprovedCount);
                SetSqlParameterValue("ApprovalCount", cRevenuePayerSetup.ApprovalCount);
                SetSqlParameterValue("RevenueID", cRevenuePayerSetup.RevenueId);
                SetSqlParameterValue("CategoryID", cRevenuePayerSetup.CategoryId);
                SetSqlParameterValue("LocationID", cRevenuePayerSetup.LocationId);
                SetSqlParameterValue("RevenueName", cRevenuePayerSetup.RevenueName);
                SetSqlParameterValue("TypeID", cRevenuePayerSetup.TypeId);
                SetSqlParameterValue("Location", cRevenuePayerSetup.Location);
                SetSqlParameterValue("CreatedByID", cRevenuePayerSetup.CreatedById);
                SetSqlParameterValue("ModuleID", cRevenuePayerSetup.ModuleId);


                // Nothing is read back from the procedure, so values generated in the database,
                // such as a new RevPayerID, are not copied onto the returned object.
                Db.ExecuteNonQuery(DbCmd);
            }
            catch (Exception ex)
            {
                // Callers detect failure by checking for ErrId == -1. On success ErrId keeps
                // whatever value the caller had already set.
                cRevenuePayerSetup.ErrMsg = ex.Message;
                cRevenuePayerSetup.ErrId = -1;
            }
            finally
            {
                // Clearing these fields means Db and DbCmd are null after every call, success or
                // failure, until ConfigureConnection runs again.
                Db = null;
                DbCmd = null;

            }
            return cRevenuePayerSetup;

        }
        /// <summary>
        /// Identifies the row to delete by RevPayerId alone; no other field of the argument is
        /// sent.
        /// </summary>
        public RevenuePayerSetup RevenuePayerSetup_Delete(RevenuePayerSetup cRevenuePayerSetup)
        {
            try
            {
                ConfigureConnection("usp_RevenuePayerSetup_Delete", DataAccess.Utils.Constants.Conn);
                SetSqlParameterValue("RevPayerID", cRevenuePayerSetup.RevPayerId);

                Db.ExecuteNonQuery(DbCmd);
            }
            catch (Exception ex)
            {
                cRevenuePayerSetup.ErrMsg = ex.Message;
                cRevenuePayerSetup.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;

            }
            return cRevenuePayerSetup;

        }

        /// <summary>
        /// Returns the setups awaiting approval for the given user and MinId. The argument supplies
        /// only MinId and acts as the carrier for any error.
        /// </summary>
        public List<RevenuePayerSetup> RevenuePayerSetup_ListApproval(RevenuePayerSetup cRevenuePayerSetup, int userId)
        {
            List<RevenuePayerSetup> cRevenuePayerSetupList = null;
            try
            {
                // Because the list is created inside the try block, a failure returns an empty
                // list, or the rows read before the exception, rather than null.
                cRevenuePayerSetupList = new List<RevenuePayerSetup>();
                ConfigureConnection("usp_RevenuePayerSetupApproval", DataAccess.Utils.Constants.Conn);
                SetSqlParameterValue("UserID", userId, true);
                SetSqlParameterValue("MinID", cRevenuePayerSetup.MinId, true);

                // The using block disposes the reader when the loop ends or throws, before finally
                // clears Db and DbCmd.
                using (Reader = Db.ExecuteReader(DbCmd))
                {

                    while (Reader.Read())
                    {
                        // Only these five columns are mapped; every other property of each
                        // returned item keeps its default value.
                        cRevenuePayerSetupList.Add(new RevenuePayerSetup()
                        {
                            AgentId = GetSqlParameterValue<long>("AgentID"),
                            RevLocAddress = GetSqlParameterValue<string>("RevLocAddress"),
                            FileNumber = GetSqlParameterValue<string>("FileNumber"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            Action = GetSqlParameterValue<string>("Action")

                        });

                    }

                }

            }
            catch (Exception ex)
            {
                // The error goes onto the input object because the returned list has no place to
                // carry it.
                cRevenuePayerSetup.ErrMsg = ex.Message;
                cRevenuePayerSetup.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;

            }

            return cRevenuePayerSetupList;

        }
        /// <summary>
        /// Lists disapproved setups, optionally filtered by MinId. It takes no setup argument, so
        /// there is nowhere to report an error.
        /// </summary>
        public List<RevenuePayerSetup> RevenuePayerSetup_ListUnApproveSetup(string minId = null)
        {
            List<RevenuePayerSetup> cRevenuePayerSetupList = null;
            try
            {
                cRevenuePayerSetupList = new List<RevenuePayerSetup>();
                ConfigureConnection("uspDisapprovedRevenuePayerSetup", DataAccess.Utils.Constants.Conn);

                // A null or empty minId sends no MinID parameter at all, leaving the procedure to
                // handle the absent filter.
                if (!string.IsNullOrEmpty(minId)) { SetSqlParameterValue("MinID", minId, true); }

                // Any exception here is caught and discarded, so a failed call looks the same to
                // the caller as an empty result or a list cut short.
                using (Reader = Db.ExecuteReader(DbCmd))
                {

                    while (Reader.Read())
                    {
                        // Amount, UnpaidLiabilities and DateCreated are read as non-nullable
                        // types, so each of these columns must hold a value convertible to that
                        // type.
                        cRevenuePayerSetupList.Add(new RevenuePayerSetup()
                        {
                            AgentId = GetSqlParameterValue<long>("AgentID"),
                            AgentUtin = GetSqlParameterValue<string>("AgentUTIN"),
                            RevLocAddress = GetSqlParameterValue<string>("RevLocAddress"),
                            FileNumber = GetSqlParameterValue<string>("FileNumber"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            Action = GetSqlParameterValue<string>("Action"),
                            Amount = GetSqlParameterValue<decimal>("Amount"),
                            UnpaidLiabilities = GetSqlParameterValue<decimal>("UnpaidLiabilities"),
                            DateCreated = GetSqlParameterValue<DateTime>("DateCreated"),
                            CategoryName = GetSqlParameterValue<string>("CategoryName"),
                            CategoryType = GetSqlParameterValue<string>("CategoryType"),
                            RevenueName = GetSqlParameterValue<string>("RevenueName"),
                            DisapproveComment = GetSqlParameterValue<string>("DisapproveComment"),
                            RevPayerId = GetSqlParameterValue<long>("RevPayerID")                          

                        });

                    }

                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Db = null;
                DbCmd = null;

            }

            return cRevenuePayerSetupList;

        }

        /// <summary>
        /// Lists modifications awaiting approval, with the same user and MinId inputs and the same
        /// error handling as RevenuePayerSetup_ListApproval.
        /// </summary>
        public List<RevenuePayerSetup> RevenuePayerSetupModification_ListApproval(RevenuePayerSetup cRevenuePayerSetup, int userId)
        {
            List<RevenuePayerSetup> cRevenuePayerSetupList = null;
            try
            {
                cRevenuePayerSetupList = new List<RevenuePayerSetup>();
                ConfigureConnection("usp_RevenuePayerSetupModificationApproval", DataAccess.Utils.Constants.Conn);
                SetSqlParameterValue("UserID", userId, true);
                SetSqlParameterValue("MinID", cRevenuePayerSetup.MinId, true);

                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // RevPayerID and RevLocID are read as int here, whereas
                        // RevenuePayerSetup_ListUnApproveSetup reads RevPayerID as long.
                        cRevenuePayerSetupList.Add(new RevenuePayerSetup()
                        {
                            RevPayerId = GetSqlParameterValue<int>("RevPayerID"),
                            RevLocId = GetSqlParameterValue<int>("RevLocID"),
                            AgentId = GetSqlParameterValue<long>("AgentID"),
                            AgentUtin = GetSqlParameterValue<string>("AgentUtin"),
                            RevLocAddress = GetSqlParameterValue<string>("RevLocAddress"),
                            FileNumber = GetSqlParameterValue<string>("FileNumber"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            Action = GetSqlParameterValue<string>("Action")

                        });

                    }

                }

            }
            catch (Exception ex)
            {
                // A partial list may be returned alongside this error, holding the rows read
                // before the failure.
                cRevenuePayerSetup.ErrMsg = ex.Message;
                cRevenuePayerSetup.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;

            }

            return cRevenuePayerSetupList;

        }



    }
}
