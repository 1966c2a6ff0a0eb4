/*
 * Sends approval and disapproval decisions for several kinds of records (users, locations, revenue
 * payers, revenue description setups, assessments and their reversals, business types) to stored
 * procedures, and reads approval detail rows back as a list. Every method follows the same
 * sequence: ConfigureConnection names a procedure on Constants.Conn, SetSqlParameterValue binds
 * named values taken from the ApprovalDetail and the extra arguments, the command runs through Db
 * and DbCmd, and the finally block clears both fields. Every method except
 * ApprovalDetails_InsertOrUpdate, ApprovalDetails_Delete and ApprovalDetails_List also binds
 * ErrMsg and ErrID and calls SetOutParameterValues. After execution those methods read ErrID and
 * ErrMsg back into the same object they return. Exceptions thrown inside the try blocks are
 * caught, and the detail gets ErrMsg set to the message and ErrId set to -1, so callers inspect
 * ErrId instead of catching.
 */
using System;
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// Holds no state of its own beyond what DaBaseClass provides, but every method writes the
    /// inherited Db, DbCmd and (in the list method) Reader fields. Two calls running at once on one
    /// instance would overwrite each other's command, so an instance is meant for one call at a
    /// time. A null ApprovalDetail argument is not survivable: the first access throws inside try,
    /// and the catch block then throws again when it writes ErrMsg on that same null reference.
    /// </summary>
    public class DaApprovalDetail: DaBaseClass
    {
        /// <summary>
        /// Runs usp_ApprovalDetails_InsertOrUpdate with the ten fields copied straight from the
        /// detail, including its ApprovalDetailsId, and returns the same instance. Whether a row is
        /// inserted or updated is decided by the procedure, not by this code. No ErrMsg or ErrID
        /// values are bound here, so on success the detail comes back with whatever ErrId and
        /// ErrMsg it already carried.
        /// </summary>
        public ApprovalDetail ApprovalDetails_InsertOrUpdate(ApprovalDetail cApprovalDetail)
        {
            try
            {
                // The procedure must be configured first, because every SetSqlParameterValue call
                // that follows targets the command this step prepares on the shared DbCmd field.
                ConfigureConnection("usp_ApprovalDetails_InsertOrUpdate", Constants.Conn);
                SetSqlParameterValue("ApprovalDetailsID", cApprovalDetail.ApprovalDetailsId);
                SetSqlParameterValue("DateApproved", cApprovalDetail.DateApproved);
                SetSqlParameterValue("IsDeleted", cApprovalDetail.IsDeleted);
                SetSqlParameterValue("ApprovalStatus", cApprovalDetail.ApprovalStatus);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);

                // The result of ExecuteNonQuery is discarded, so a call that changes no rows looks
                // the same to the caller as one that does.
                Db.ExecuteNonQuery(DbCmd);
            }

            catch (Exception ex)
            {
                // The error is reported through the detail object and not rethrown; -1 is the
                // marker every method in this class uses for a caught exception.
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                // Clearing Db and DbCmd in finally means the next method call must run
                // ConfigureConnection again before binding anything; no command survives between
                // calls, whether the call succeeded or failed.
                Db = null;
                DbCmd = null;
            }
            // Returns the caller's own instance, not a copy, so the caller's reference already
            // shows any ErrMsg and ErrId changes.
            return cApprovalDetail;
        }

        /// <summary>
        /// Runs usp_UserinfoTrueApproval for a user record and reports the procedure's own ErrID
        /// and ErrMsg back on the detail. The user being approved is identified by
        /// cApprovalDetail.UserId. The approval count comes from cUsersInformation, which therefore
        /// must be non-null, although a null there is caught and reported as ErrId -1.
        /// </summary>
        public ApprovalDetail ApprovalDetails_Insert(ApprovalDetail cApprovalDetail, int userId, UsersInformation cUsersInformation)
        {
            try
            {
                ConfigureConnection("usp_UserinfoTrueApproval", Constants.Conn);
                SetSqlParameterValue("UserID", cApprovalDetail.UserId);
                SetSqlParameterValue("ApprovalCount", cUsersInformation.ApprovalCount);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                // The userId argument is bound as ApprovalID, while UserID above is taken from the
                // detail object. Callers passing these values must keep that mapping in mind.
                SetSqlParameterValue("ApprovalID", userId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                // ErrMsg and ErrID start as null and are then passed to SetOutParameterValues
                // together with the detail. After execution they are read back by name, so the
                // procedure is expected to fill them.
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                // Writes the value ExecuteNonQuery returns to the console before the outputs are
                // read. That value is not otherwise checked, so the procedure's ErrID is the only
                // success signal this method passes to the caller.
                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                // Output values are read only after ExecuteNonQuery has returned, since the
                // command fills them during execution. The names must match the ones bound above
                // exactly. The procedure's ErrID replaces any ErrId the caller set beforehand.
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }

            catch (Exception ex)
            {
                // When an exception occurs after execution, for example while the outputs are
                // read, this overwrites whatever the procedure returned with the exception message
                // and -1.
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }

        /// <summary>
        /// Counterpart of ApprovalDetails_Insert for a disapproval: runs usp_UserinfoFalseApproval
        /// with the same identity fields plus the reviewer's comment. Unlike the insert path,
        /// ApprovalID here comes from the detail object rather than from an argument.
        /// </summary>
        public ApprovalDetail ApprovalDisapproveDetails(ApprovalDetail cApprovalDetail, UsersInformation cUsersInformation)
        {
            try
            {
                ConfigureConnection("usp_UserinfoFalseApproval", Constants.Conn);
                SetSqlParameterValue("UserID", cApprovalDetail.UserId);
                SetSqlParameterValue("ApprovalCount", cUsersInformation.ApprovalCount);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                // The comment is bound under the name "coments". Parameter names are matched as
                // written, so this spelling has to agree with what the procedure declares; the
                // location disapproval below uses "Comments" for the same Coments property.
                SetSqlParameterValue("coments", cApprovalDetail.Coments);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }

        /// <summary>
        /// Approves a revenue location through usp_LocationTrueApproval. The location is identified
        /// by the locationId argument, and ApprovalCount comes from cRevenueLocation, so that
        /// object must be supplied. The audit and approval fields come from the detail.
        /// </summary>
        public ApprovalDetail LocationApprovalDetails(ApprovalDetail cApprovalDetail, int locationId, RevenueLocation cRevenueLocation)
        {
            try
            {
                ConfigureConnection("usp_LocationTrueApproval", Constants.Conn);
                // LocationID is the explicit argument, not a property on the detail, so the detail
                // itself carries no location key for this call.
                SetSqlParameterValue("LocationID", locationId);
                SetSqlParameterValue("ApprovalCount", cRevenueLocation.ApprovalCount);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }

        /// <summary>
        /// Disapproval path for a revenue location, running usp_LocationFalseApproval. It binds the
        /// same values as LocationApprovalDetails plus the detail's Coments under the name
        /// "Comments".
        /// </summary>
        public ApprovalDetail LocationDisApprovalDetails(ApprovalDetail cApprovalDetail, int locationId, RevenueLocation cRevenueLocation)
        {
            try
            {
                ConfigureConnection("usp_LocationFalseApproval", Constants.Conn);
                SetSqlParameterValue("LocationID", locationId);
                SetSqlParameterValue("ApprovalCount", cRevenueLocation.ApprovalCount);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("Comments", cApprovalDetail.Coments);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }

        /// <summary>
        /// Removes a single approval detail through usp_ApprovalDetails_Delete, keyed only by
        /// ApprovalDetailsId. Like InsertOrUpdate, it binds no ErrMsg or ErrID values, so a key
        /// that matches nothing is not reported back.
        /// </summary>
        public ApprovalDetail ApprovalDetails_Delete(ApprovalDetail cApprovalDetail)
        {
            try
            {
                ConfigureConnection("usp_ApprovalDetails_Delete", Constants.Conn);
                SetSqlParameterValue("ApprovalDetailsID", cApprovalDetail.ApprovalDetailsId);

                // The return value is ignored here too, so the detail comes back unchanged on
                // success.
                Db.ExecuteNonQuery(DbCmd);
            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }

        /// <summary>
        /// Runs usp_ApprovalDetails_List and builds one new ApprovalDetail per row returned. Errors
        /// are written onto the cApprovalDetail argument, not onto the list, so callers must check
        /// that argument's ErrId as well as the list.
        /// </summary>
        public List<ApprovalDetail> ApprovalDetails_List(ApprovalDetail cApprovalDetail)
        {
            // The list starts as null but is replaced as the first step inside try. For any
            // non-null argument the method therefore returns a list, possibly empty or partly
            // filled, rather than null.
            List<ApprovalDetail> lstApprovalDetail = null;
            try
            {
                // The list is created before the procedure is configured, so a failure during
                // configuration or reading still returns an existing list. For example, if the
                // third row fails, the caller receives the first two rows and ErrId -1 on the
                // argument.
                lstApprovalDetail = new List<ApprovalDetail>();
                ConfigureConnection("usp_ApprovalDetails_List", Constants.Conn);
                // Unlike the other methods, this binding passes true as a third argument to
                // SetSqlParameterValue; that argument is used only here.
                SetSqlParameterValue("ApprovalDetailsID", cApprovalDetail.ApprovalDetailsId, true);

                // Assigning the inherited Reader field inside using disposes it once the loop ends
                // or an exception leaves the block. This happens before finally clears Db and
                // DbCmd.
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // Each row produces a fresh object filled by name-keyed calls made while
                        // the reader sits on that row. A name that does not match the result set
                        // exactly makes the read fail, which lands in the catch below.
                        var nApprovalDetail = new ApprovalDetail
                        {
                            ApprovalDetailsId = GetSqlParameterValue<int>("ApprovalDetailsID"),
                            DateApproved = GetSqlParameterValue<DateTime>("DateApproved"),
                            IsDeleted = GetSqlParameterValue<bool>("IsDeleted"),
                            ApprovalStatus = GetSqlParameterValue<bool>("ApprovalStatus"),
                            CreatedById = GetSqlParameterValue<int>("CreatedByID"),
                            CreatedBy = GetSqlParameterValue<string>("CreatedBy"),
                            ModuleId = GetSqlParameterValue<int>("ModuleID"),
                            RecordApproveId = GetSqlParameterValue<int>("RecordApproveID"),
                            ApprovalId = GetSqlParameterValue<int>("ApprovalID"),
                            ApprovalBy = GetSqlParameterValue<string>("ApprovalBy")

                        };

                        // Rows are appended in the order the procedure returns them; no sorting or
                        // de-duplication is done here.
                        lstApprovalDetail.Add(nApprovalDetail);
                    }
                }
            }

            catch (Exception ex)
            {
                // The message and -1 go onto the query argument, since the list has no error
                // fields.
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            // Returned whether or not an error occurred, so an empty list alone does not
            // distinguish "no rows" from "failed before the first row".
            return lstApprovalDetail;
        }

        /// <summary>
        /// Approves a revenue payer through usp_RevPayerTrueApproval. MinId and RecordStatus from
        /// the detail are passed alongside the agent key. The cRevenuePayerSetup argument is
        /// accepted, but none of its values is bound.
        /// </summary>
        public ApprovalDetail RevenuePayerApprovalDetails(ApprovalDetail cApprovalDetail, long agentId, RevenuePayerSetup cRevenuePayerSetup)
        {
            try
            {
                ConfigureConnection("usp_RevPayerTrueApproval", Constants.Conn);
                SetSqlParameterValue("MinID", cApprovalDetail.MinId);
                SetSqlParameterValue("AgentID", agentId);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                // The agentId argument is sent twice: once as AgentID and again as
                // RecordApproveID, in place of the detail's own RecordApproveId.
                SetSqlParameterValue("RecordApproveID", agentId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("RecordStatus", cApprovalDetail.RecordStatus);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");
            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }
        /// <summary>
        /// Approves a modification to a revenue payer via usp_RevPayerModificationTrueApproval. It
        /// differs from RevenuePayerApprovalDetails by also sending the detail's RevLocId.
        /// </summary>
        public ApprovalDetail RevenuePayerTrueApprovalModifications(ApprovalDetail cApprovalDetail, long agentId, RevenuePayerSetup cRevenuePayerSetup)
        {
            try
            {
                ConfigureConnection("usp_RevPayerModificationTrueApproval", Constants.Conn);
                SetSqlParameterValue("MinID", cApprovalDetail.MinId);
                SetSqlParameterValue("AgentID", agentId);
                // RevLocId from the detail is bound under the name RevdespID. The property and
                // parameter names differ, so both must be kept in step when either side changes.
                SetSqlParameterValue("RevdespID", cApprovalDetail.RevLocId);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("RecordStatus", cApprovalDetail.RecordStatus);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                // As in the plain payer approval, agentId stands in for RecordApproveID here.
                SetSqlParameterValue("RecordApproveID", agentId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");
            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }


        /// <summary>
        /// Disapproval counterpart of RevenuePayerTrueApprovalModifications, running
        /// usp_RevPayerModificationFalseApproval. It binds exactly the same set of values, so
        /// switching between the two affects only the procedure name.
        /// </summary>
        public ApprovalDetail RevenuePayerFalseApprovalModifications(ApprovalDetail cApprovalDetail, long agentId, RevenuePayerSetup cRevenuePayerSetup)
        {
            try
            {
                ConfigureConnection("usp_RevPayerModificationFalseApproval", Constants.Conn);
                SetSqlParameterValue("MinID", cApprovalDetail.MinId);
                SetSqlParameterValue("AgentID", agentId);
                SetSqlParameterValue("RevdespID", cApprovalDetail.RevLocId);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("RecordStatus", cApprovalDetail.RecordStatus);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                // agentId is reused as RecordApproveID, matching the true-approval modification
                // path.
                SetSqlParameterValue("RecordApproveID", agentId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");
            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }

        /// <summary>
        /// Disapproves a revenue payer via usp_RevPayerFalseApproval, passing DisapproveComment.
        /// The third parameter is named cRevenueLocation although it is typed RevenuePayerSetup.
        /// </summary>
        public ApprovalDetail RevenuePayerDisApprovalDetails(ApprovalDetail cApprovalDetail, long agentId, RevenuePayerSetup cRevenueLocation)
        {
            try
            {
                ConfigureConnection("usp_RevPayerFalseApproval", Constants.Conn);
                SetSqlParameterValue("AgentID", agentId);
                SetSqlParameterValue("MinID", cApprovalDetail.MinId);
                SetSqlParameterValue("DisapproveComment", cApprovalDetail.DisapproveComment);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("RecordStatus", cApprovalDetail.RecordStatus);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                // In contrast to the payer approval methods, RecordApproveID here is taken from
                // the detail rather than from agentId. A caller that filled only the argument
                // would send the detail's default value.
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");


            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }

        /// <summary>
        /// Approves a revenue description setup through usp_RevDespSetupTrueApproval. The revenueId
        /// argument is sent as RevenueID, and ApprovalCount comes from cRevSetUpDescp.
        /// </summary>
        public ApprovalDetail RevDespSetupApprovalDetails(ApprovalDetail cApprovalDetail, int revenueId, RevSetUpDescp cRevSetUpDescp)
        {
            try
            {
                ConfigureConnection("usp_RevDespSetupTrueApproval", Constants.Conn);
                SetSqlParameterValue("RevenueID", revenueId);
                SetSqlParameterValue("ApprovalCount", cRevSetUpDescp.ApprovalCount);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                // RecordEditedRevLocId is sent only by this approval; the matching disapproval
                // below does not bind it.
                SetSqlParameterValue("RecordEditedRevLocId", cApprovalDetail.RecordEditedRevLocId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }
        /// <summary>
        /// Disapproval for a revenue description setup, using usp_RevDespSetupFalseApproval. It
        /// takes the same arguments as RevDespSetupApprovalDetails.
        /// </summary>
        public ApprovalDetail RevDespSetupDisApprovalDetails(ApprovalDetail cApprovalDetail, int revenueId, RevSetUpDescp cRevSetUpDescp)
        {
            try
            {
                ConfigureConnection("usp_RevDespSetupFalseApproval", Constants.Conn);
                // The same revenueId argument that the approval sends as RevenueID is sent here
                // under the name RevdespID.
                SetSqlParameterValue("RevdespID", revenueId);
                SetSqlParameterValue("ApprovalCount", cRevSetUpDescp.ApprovalCount);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }

        /// <summary>
        /// Approves an assessment through usp_AssessPayerTrueApprovals. It binds
        /// assessment-specific fields (reference number, tax year, assessment year, item status,
        /// user level) instead of ModuleID, CreatedBy and RecordApproveID. It also reads back a
        /// third value besides ErrID and ErrMsg.
        /// </summary>
        public ApprovalDetail AssessPayerApprovalDetails(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            try
            {
                ConfigureConnection("usp_AssessPayerTrueApprovals", Constants.Conn);
                // The long assReposId argument is bound as AssReposID, not the detail's AssReposId
                // property.
                SetSqlParameterValue("AssReposID", assReposId);
                SetSqlParameterValue("AssReposRefNo", cApprovalDetail.AssReposRefNo);
                SetSqlParameterValue("TaxYearID", cApprovalDetail.TaxYearID);
                SetSqlParameterValue("AssessmentYear", cApprovalDetail.AssessmentYear);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ItemStatus", cApprovalDetail.ItemStatus);
                SetSqlParameterValue("UserLevelID", cApprovalDetail.UserLevelID);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("MinID", cApprovalDetail.MinId);
                SetSqlParameterValue("ErrMsg", null);
                // ReturnValue is set up alongside ErrMsg and ErrID before SetOutParameterValues.
                // It is later read back as a string.
                SetSqlParameterValue("ReturnValue", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");
                // The procedure's ReturnValue is stored in ValueColumnName on the detail. It is
                // read after ErrID and ErrMsg, so an exception here replaces both with the catch
                // values.
                cApprovalDetail.ValueColumnName = GetOutParameterValues<string>("ReturnValue");
            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }
        /// <summary>
        /// Disapproves an assessment via usp_AssessPayerFalseApproval, passing DisapproveComment.
        /// Here assReposId is an int, whereas the approval method takes a long.
        /// </summary>
        public ApprovalDetail AssessPayerDisApprovalDetails(ApprovalDetail cApprovalDetail, int assReposId, AssessRepository cAssessRepository)
        {
            try
            {
                ConfigureConnection("usp_AssessPayerFalseApproval", Constants.Conn);
                SetSqlParameterValue("AssReposID", assReposId);
                SetSqlParameterValue("MinID", cApprovalDetail.MinId);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("DisapproveComment", cApprovalDetail.DisapproveComment);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }
        /// <summary>
        /// Approves an assessment reversal through usp_AssessPayerReversalTrueApprovalUpdate. The
        /// reversal is identified by AssReposRefNo and MinId from the detail. The assReposId
        /// argument is accepted, but no value from it is sent.
        /// </summary>
        public ApprovalDetail AssessPayerReversalApprovalDetails(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            try
            {
                ConfigureConnection("usp_AssessPayerReversalTrueApprovalUpdate", Constants.Conn);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("AssReposRefNo", cApprovalDetail.AssReposRefNo);
                SetSqlParameterValue("MinID", cApprovalDetail.MinId);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");
            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }
        /// <summary>
        /// Approves a reversal of the kind this class names Harm, through
        /// usp_AssessPayerReversalHarmTrueApproval. It adds reversal type, institution code and
        /// agent identity to the usual approval fields, and binds no ModuleID.
        /// </summary>
        public ApprovalDetail AssessPayerReversalHarmApprovalDetails(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            try
            {
                ConfigureConnection("usp_AssessPayerReversalHarmTrueApproval", Constants.Conn);
                // AssReposID is read from the detail's AssReposId, not from the assReposId
                // argument, so the detail must carry the key.
                SetSqlParameterValue("AssReposID", cApprovalDetail.AssReposId);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                // The lowercase reversalType property on the detail is what feeds ReversalType.
                SetSqlParameterValue("ReversalType", cApprovalDetail.reversalType);
                SetSqlParameterValue("AssReposRefNo", cApprovalDetail.AssReposRefNo);
                SetSqlParameterValue("InstitutionCode", cApprovalDetail.InstitutionCode);
                SetSqlParameterValue("MinID", cApprovalDetail.MinId);
                SetSqlParameterValue("AgentID", cApprovalDetail.AgentId);
                SetSqlParameterValue("AgentUtin", cApprovalDetail.AgentUtin);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");
            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }
        /// <summary>
        /// Runs usp_AssessPayerReversalHarmTrueApprovalExtention. It binds the same values as
        /// AssessPayerReversalHarmApprovalDetails except that AssReposID is left out, so the
        /// reversal is located by reference number, institution code and agent fields only.
        /// </summary>
        public ApprovalDetail AssessPayerReversalHarmApprovalDetailsExtention(ApprovalDetail cApprovalDetail, long assReposId, AssessRepository cAssessRepository)
        {
            try
            {
                ConfigureConnection("usp_AssessPayerReversalHarmTrueApprovalExtention", Constants.Conn);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ReversalType", cApprovalDetail.reversalType);
                SetSqlParameterValue("AssReposRefNo", cApprovalDetail.AssReposRefNo);
                SetSqlParameterValue("InstitutionCode", cApprovalDetail.InstitutionCode);
                SetSqlParameterValue("MinID", cApprovalDetail.MinId);
                SetSqlParameterValue("AgentID", cApprovalDetail.AgentId);
                SetSqlParameterValue("AgentUtin", cApprovalDetail.AgentUtin);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");
            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }

        /// <summary>
        /// Disapproves an assessment reversal through usp_AssessPayerReversalFalseApproval. It
        /// binds the assReposId argument as AssReposID, together with the reference number, MinId
        /// and AgentId from the detail.
        /// </summary>
        public ApprovalDetail AssessPayerReversalDisApprovalDetails(ApprovalDetail cApprovalDetail, int assReposId, AssessRepository cAssessRepository)
        {
            try
            {
                ConfigureConnection("usp_AssessPayerReversalFalseApproval", Constants.Conn);
                SetSqlParameterValue("AssReposID", assReposId);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                // The detail's DisapproveComment is reused under the name
                // ReversalDisapprovedComment; there is no separate reversal comment property.
                SetSqlParameterValue("ReversalDisapprovedComment", cApprovalDetail.DisapproveComment);
                SetSqlParameterValue("AssReposRefNo", cApprovalDetail.AssReposRefNo);
                SetSqlParameterValue("MinID", cApprovalDetail.MinId);
                SetSqlParameterValue("AgentID", cApprovalDetail.AgentId);

                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }
        /// <summary>
        /// Disapproval for the Harm reversal kind, via usp_AssessPayerReversalFalseHarmApproval.
        /// Compared with the plain reversal disapproval, it swaps ModuleID, AssReposRefNo and MinID
        /// for InstitutionCode.
        /// </summary>
        public ApprovalDetail AssessPayerReversalHarmDisApprovalDetails(ApprovalDetail cApprovalDetail, int assReposId, AssessRepository cAssessRepository)
        {
            try
            {
                ConfigureConnection("usp_AssessPayerReversalFalseHarmApproval", Constants.Conn);
                SetSqlParameterValue("AssReposID", assReposId);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ReversalDisapprovedComment", cApprovalDetail.DisapproveComment);
                SetSqlParameterValue("InstitutionCode", cApprovalDetail.InstitutionCode);
                SetSqlParameterValue("AgentID", cApprovalDetail.AgentId);

                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");
 
            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }
        /// <summary>
        /// Approves a company business type through usp_BusTypeTrueApproval, keyed by the
        /// coybustypeId argument. Unlike the user and location methods, ApprovalCount here is read
        /// from the detail itself, so no extra record object is needed.
        /// </summary>
        public ApprovalDetail BusTypeApprovalDetails(ApprovalDetail cApprovalDetail, int coybustypeId)
        {
            try
            {
                ConfigureConnection("usp_BusTypeTrueApproval", Constants.Conn);
                SetSqlParameterValue("coybustypeId", coybustypeId);
                // The caller must set ApprovalCount on the detail before the call; a default value
                // is sent unchanged.
                SetSqlParameterValue("ApprovalCount", cApprovalDetail.ApprovalCount);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cApprovalDetail;
        }
        /// <summary>
        /// Disapproval counterpart of BusTypeApprovalDetails using usp_BusTypeFalseApproval. It
        /// binds the identical set of values and carries no comment.
        /// </summary>
        public ApprovalDetail BusTypeDisApprovalDetails(ApprovalDetail cApprovalDetail, int coybustypeId)
        {
            try
            {
                ConfigureConnection("usp_BusTypeFalseApproval", Constants.Conn);
                SetSqlParameterValue("coybustypeId", coybustypeId);
                SetSqlParameterValue("ApprovalCount", cApprovalDetail.ApprovalCount);
                SetSqlParameterValue("CreatedByID", cApprovalDetail.CreatedById);
                SetSqlParameterValue("CreatedBy", cApprovalDetail.CreatedBy);
                SetSqlParameterValue("ModuleID", cApprovalDetail.ModuleId);
                SetSqlParameterValue("RecordApproveID", cApprovalDetail.RecordApproveId);
                SetSqlParameterValue("ApprovalID", cApprovalDetail.ApprovalId);
                SetSqlParameterValue("ApprovalBy", cApprovalDetail.ApprovalBy);
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);
                SetOutParameterValues(cApprovalDetail);

                Console.WriteLine(Db.ExecuteNonQuery(DbCmd));
                cApprovalDetail.ErrId = GetOutParameterValues<int>("ErrID");
                cApprovalDetail.ErrMsg = GetOutParameterValues<string>("ErrMsg");

            }

            catch (Exception ex)
            {
                cApprovalDetail.ErrMsg = ex.Message;
                cApprovalDetail.ErrId = -1;
            }
            finally
            {
                // As in every method here, Db and DbCmd are released even after a failure, so the
                // next call on this instance starts from ConfigureConnection.
                Db = null;
                DbCmd = null;
            }
            // The caller's instance is returned with the procedure's or the exception's ErrId and
            // ErrMsg already applied.
            return cApprovalDetail;
        }
    }
}
