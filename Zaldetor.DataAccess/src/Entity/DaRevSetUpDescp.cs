/*
 * Runs stored procedures for revenue set-up description records and maps their parameters and
 * result rows to and from RevSetUpDescp and RevCatTypeCombine objects. Each method configures the
 * inherited command, binds fields of the passed object as parameters, executes it, and clears the
 * shared Db and DbCmd in finally. The insert/update and delete methods return the object they were
 * given, with ErrId and ErrMsg set from output parameters or from a caught exception. List methods
 * build new objects per result row, but report errors on the argument, not on the returned list.
 * Two overlapping calls on one instance would share Db, DbCmd and Reader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;

using Zaldetor.Core.Entity;

using Zaldetor.DataAccess.Utils;

using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// Revenue SetUP Description.
    /// </summary>
    public class DaRevSetUpDescp : DaBaseClass
    {
        /// <summary>
        /// Revenue SetUp Description
        /// </summary>
        /// <param name="cRevSetUpDescp">Revenue SetUp Description</param>
        /// <returns>Revenue SetUp Description</returns>
        public RevSetUpDescp RevenueSetUpDescription_InsertOrUpdate(RevSetUpDescp cRevSetUpDescp)
        {
            try
            {
                // ConfigureConnection has to run before any parameter is set, because the later
                // calls add to the command it creates. Since every finally block nulls Db and
                // DbCmd, each method configures a fresh command instead of reusing one from an
                // earlier call.
                ConfigureConnection("usp_RevenueSetUpDescription_InsertOrUpdate", Constants.Conn);
                SetSqlParameterValue("RevdespID", cRevSetUpDescp.RevdespId);

                SetSqlParameterValue("Createdby", cRevSetUpDescp.Createdby);
                SetSqlParameterValue("DateCreated", cRevSetUpDescp.DateCreated);

                SetSqlParameterValue("IsDeleted", cRevSetUpDescp.IsDeleted);

                SetSqlParameterValue("LastModifiedDate", cRevSetUpDescp.LastModifiedDate);
                SetSqlParameterValue("LastModifiedBy", cRevSetUpDescp.LastModifiedBy);

                SetSqlParameterValue("FrequencyID", cRevSetUpDescp.FrequencyId);
                SetSqlParameterValue("RevenueID", cRevSetUpDescp.RevenueId);

                SetSqlParameterValue("RevenueModeID", cRevSetUpDescp.RevenueModeId);
                SetSqlParameterValue("MinID", cRevSetUpDescp.MinId);
                SetSqlParameterValue("IsApproved", cRevSetUpDescp.IsApproved);
                SetSqlParameterValue("MaxApprovedCount", cRevSetUpDescp.MaxApprovedCount);
                SetSqlParameterValue("ApprovalCount", cRevSetUpDescp.ApprovalCount);

                // ErrMsg and ErrID go in as null values, and SetOutParameterValues then runs on
                // the entity. The same two names are read back after execution, so they must match
                // the names used here.
                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);

                // This comes after all the input parameters are set and before execution. Output
                // values only exist once the command has run.
                SetOutParameterValues(cRevSetUpDescp);

                System.Console.WriteLine(Db.ExecuteNonQuery(DbCmd));

                // The output values are read only after ExecuteNonQuery returns. A successful run
                // overwrites whatever ErrId and ErrMsg the caller's object already held.
                cRevSetUpDescp.ErrId = GetOutParameterValues<int>("ErrID");
                cRevSetUpDescp.ErrMsg = GetOutParameterValues<string>("ErrMsg");
            }
            catch (Exception ex)
            {
                // Any exception is folded into the returned object as ErrId -1 plus the message,
                // so callers check ErrId rather than catching. For example, a failed connection
                // returns the same object with ErrId -1.
                cRevSetUpDescp.ErrMsg = ex.Message;
                cRevSetUpDescp.ErrId = -1;
            }
            finally
            {
                // Clearing the command and database after both success and failure makes the next
                // method call start with ConfigureConnection, not with leftover parameters.
                Db = null;
                DbCmd = null;
            }

            return cRevSetUpDescp;
        }

        /// <summary>
        /// Revenue SetUp Description
        /// </summary>
        /// <param name="cRevSetUpDescp">Revenue SetUp Description</param>
        /// <returns>Revenue SetUp Description</returns>
        public RevSetUpDescp RevenueSetUpDescription_Delete(RevSetUpDescp cRevSetUpDescp)
        {
            try
            {
                ConfigureConnection("usp_RevenueSetUpDescription_Delete", Constants.Conn);
                // Only the key is sent and no output parameters are read. On success, ErrId and
                // ErrMsg keep whatever values the caller passed in, and only an exception changes
                // them, to -1.
                SetSqlParameterValue("RevdespID", cRevSetUpDescp.RevdespId);

                Db.ExecuteNonQuery(DbCmd);
            }
            catch (Exception ex)
            {
                cRevSetUpDescp.ErrMsg = ex.Message;
                cRevSetUpDescp.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return cRevSetUpDescp;
        }

        /// <summary>
        /// List Revenue SetUp Description Table
        /// </summary>
        /// <param name="cRevSetUpDescp">Revenue SetUp Description</param>
        /// <returns>Revenue SetUp Description</returns>
        public List<RevSetUpDescp> RevenueSetUpDescription_ListApproval(RevSetUpDescp cRevSetUpDescp,int userId)
        {
            List<RevSetUpDescp> cRevSetUpDescpList = null;

            try
            {
                // The list is created inside the try, and rows are added one by one. If the third
                // row throws while being read, the caller gets a list of two items, and
                // cRevSetUpDescp.ErrId is -1.
                cRevSetUpDescpList = new List<RevSetUpDescp>();

                ConfigureConnection("usp_RevenueSetDespApproval", Constants.Conn);
                // The filter values come from the argument plus the separate userId. None of the
                // argument's record fields are sent.
                SetSqlParameterValue("UserID", userId,true);
                SetSqlParameterValue("MinID", cRevSetUpDescp.MinId,true);
                SetSqlParameterValue("InstitutionCode", cRevSetUpDescp.InstitutionCode,true);
                SetSqlParameterValue("ModuleID", cRevSetUpDescp.ModuleId,true);

                // The reader is held both by the local, which the using block disposes when the
                // loop ends, and by the inherited Reader, which the loop advances.
                using (IDataReader reader = Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // Each row becomes a new object with only these seven fields set. Filter
                        // values such as MinId and InstitutionCode are not copied from the
                        // argument into the results.
                        cRevSetUpDescpList.Add(new RevSetUpDescp()
                        {
                            RevdespId = GetSqlParameterValue<int>("RevdespID"),
                            RevenueName = GetSqlParameterValue<string>("RevenueName"),
                            CategoryName = GetSqlParameterValue<string>("CategoryName"),
                            CategoryType = GetSqlParameterValue<string>("CategoryType"),
                            FrequencyInterpretation = GetSqlParameterValue<string>("FrequencyInterpretation"),
                            RevenueId = GetSqlParameterValue<int>("RevenueID"),
                            RevLocids = GetSqlParameterValue<long>("RevLocID")
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are recorded on the argument, not the list, so callers must check
                // cRevSetUpDescp.ErrId even when the list they get back is non-null.
                cRevSetUpDescp.ErrMsg = ex.Message;
                cRevSetUpDescp.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return cRevSetUpDescpList;
        }
        /// <summary>
        /// Works like RevenueSetUpDescription_ListApproval except for the procedure name. The row
        /// mapping is identical, so this procedure must return the same column names.
        /// </summary>
        public List<RevSetUpDescp> RevenueSetUpDescription_ListApprovalForRateEdited(RevSetUpDescp cRevSetUpDescp, int userId)
        {
            List<RevSetUpDescp> cRevSetUpDescpList = null;

            try
            {
                cRevSetUpDescpList = new List<RevSetUpDescp>();

                ConfigureConnection("usp_RevenueSetDespApprovalForRateEdited", Constants.Conn);
                SetSqlParameterValue("UserID", userId, true);
                SetSqlParameterValue("MinID", cRevSetUpDescp.MinId, true);
                SetSqlParameterValue("InstitutionCode", cRevSetUpDescp.InstitutionCode, true);
                SetSqlParameterValue("ModuleID", cRevSetUpDescp.ModuleId, true);

                using (IDataReader reader = Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        cRevSetUpDescpList.Add(new RevSetUpDescp()
                        {
                            RevdespId = GetSqlParameterValue<int>("RevdespID"),
                            RevenueName = GetSqlParameterValue<string>("RevenueName"),
                            CategoryName = GetSqlParameterValue<string>("CategoryName"),
                            CategoryType = GetSqlParameterValue<string>("CategoryType"),
                            FrequencyInterpretation = GetSqlParameterValue<string>("FrequencyInterpretation"),
                            RevenueId = GetSqlParameterValue<int>("RevenueID"),
                            RevLocids = GetSqlParameterValue<long>("RevLocID")
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                cRevSetUpDescp.ErrMsg = ex.Message;
                cRevSetUpDescp.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return cRevSetUpDescpList;
        }

        /// <summary>
        /// Filters by MinId and InstitutionCode only, and fills just Alias and RevenueId for each
        /// row. The result suits a name-and-key pairing.
        /// </summary>
        public List<RevSetUpDescp> RevenueSetUpDescp_ListBind(RevSetUpDescp cRevSetUpDescp)
        {
            List<RevSetUpDescp> cRevSetUpDescpList = null;

            try
            {
                cRevSetUpDescpList = new List<RevSetUpDescp>();

                ConfigureConnection("usp_VwRevDescpriptonBindByMinistry", Constants.Conn);
                SetSqlParameterValue("MinID", cRevSetUpDescp.MinId,true);
                SetSqlParameterValue("InstitutionCode", cRevSetUpDescp.InstitutionCode,true);

                using (IDataReader reader = Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        cRevSetUpDescpList.Add(new RevSetUpDescp()
                        {
                            Alias = GetSqlParameterValue<string>("Alias"),
                            RevenueId = GetSqlParameterValue<int>("RevenueID"),
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                cRevSetUpDescp.ErrMsg = ex.Message;
                cRevSetUpDescp.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return cRevSetUpDescpList;
        }

        /// <summary>
        /// List Revenue SetUp Description Table
        /// </summary>
        /// <param name="cRevCatTypeCombine">Revenue SetUp Description</param>
        /// <returns>Revenue SetUp Description</returns>
        public List<RevCatTypeCombine> RevenueSetUpDescription_ListWithChkbad(RevCatTypeCombine cRevCatTypeCombine)
        {
            List<RevCatTypeCombine> cRevCatTypeCombineList = null;

            try
            {
                // This method loads every result set into a DataSet rather than streaming rows. It
                // writes the details onto the object passed in instead of adding to the list.
                ConfigureConnection("Stp_RevenueDescpCheck", Constants.Conn);

                cRevCatTypeCombineList = new List<RevCatTypeCombine>();

                
                SetSqlParameterValue("RevenueID", cRevCatTypeCombine.RevenueId, true);
                SetSqlParameterValue("InstitutionCode", cRevCatTypeCombine.InstitutionCode, true);
                SetSqlParameterValue("MinID", cRevCatTypeCombine.MinId, true);

                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);

                SetOutParameterValues(cRevCatTypeCombine);

                // ExecuteDataSet puts each result set the procedure returns into its own table.
                // Tables[1] is therefore the second result set.
                DataSet ds = Db.ExecuteDataSet(DbCmd);

                
                // Both the status row and the detail row come from the second table: row index 1
                // carries ErrID and ErrMsg, and row index 0 carries the revenue details. If fewer
                // rows come back, the indexer throws, and the catch below records the message.
                DataRow dr2 = ds.Tables[1].Rows[1];

                if ( (dr2["ErrID"] as string) == "-1")
                {
                    DataRow dr1 = ds.Tables[1].Rows[0];
                    // Convert.ToInt32 and Convert.ToDecimal throw on a DBNull column, which ends
                    // in the catch below. The "as string" reads yield null for DBNull instead of
                    // throwing.
                    cRevCatTypeCombine.RevdespId = (int?)Convert.ToInt32(dr1["RevdespID"]);
                    cRevCatTypeCombine.CategoryName = dr1["CategoryName"] as string;
                    cRevCatTypeCombine.CategoryType = dr1["CategoryType"] as string;
                    cRevCatTypeCombine.MinId = Convert.ToInt32(dr1["MinID"]);
                    cRevCatTypeCombine.FrequencyName = dr1["FrequencyName"] as string;
                    cRevCatTypeCombine.Amount = Convert.ToDecimal(dr1["Amount"]);
                    cRevCatTypeCombine.RevenueName = dr1["RevenueName"] as string;
                    cRevCatTypeCombine.RevCatTypeId = (int?)Convert.ToInt32(dr1["RevCatTypeID"]);
                    cRevCatTypeCombine.LocationId = Convert.ToInt32(dr1["LocationID"]);
                    cRevCatTypeCombine.LocationName = dr1["LocationName"] as string;
                    cRevCatTypeCombine.FrequencyId = (int?)Convert.ToInt32(dr1["FrequencyID"]);
                    cRevCatTypeCombine.RevenueId = Convert.ToInt32(dr1["RevenueID"]);
                    cRevCatTypeCombine.RevenueModeName = dr1["RevenueModeName"] as string;
                    cRevCatTypeCombine.RevenueModeId = (int?)Convert.ToInt32(dr1["RevenueModeID"]);
                    cRevCatTypeCombine.InstitutionCode = Convert.ToInt32(dr1["InstitutionCode"]);
                }
                else
                {
                    // Here a reported failure sets ErrId to 0, and ErrMsg is taken from the status
                    // row, not from an output parameter.
                    cRevCatTypeCombine.ErrId = 0;
                    cRevCatTypeCombine.ErrMsg = dr2["ErrMsg"] as string;
                }
            }
            catch (Exception ex)
            {
                cRevCatTypeCombine.ErrMsg = ex.Message;
                // In this method exceptions also set ErrId to 0, not the -1 used by the other
                // methods, so callers of this method cannot use the value alone to tell an
                // exception from a reported failure.
                cRevCatTypeCombine.ErrId = 0;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            // The list is created but never filled in this method. Callers read the outcome from
            // cRevCatTypeCombine itself.
            return cRevCatTypeCombineList;
        }


        /// <summary>
        /// Calls the same procedure as RevenueSetUpDescription_ListWithChkbad, but also sends
        /// CategoryTypeID, streams the rows through a reader, and reads the status from output
        /// parameters.
        /// </summary>
        public List<RevCatTypeCombine> RevenueSetUpDescription_ListWithChk(RevCatTypeCombine cRevCatTypeCombine)
        {
            List<RevCatTypeCombine> cRevCatTypeCombineList = null;

            try
            {
                cRevCatTypeCombineList = new List<RevCatTypeCombine>();

                ConfigureConnection("Stp_RevenueDescpCheck", Constants.Conn);
                SetSqlParameterValue("CategoryTypeID", cRevCatTypeCombine.CategoryTypeId,true);
                SetSqlParameterValue("RevenueID", cRevCatTypeCombine.RevenueId,true);
                SetSqlParameterValue("InstitutionCode", cRevCatTypeCombine.InstitutionCode,true);
                SetSqlParameterValue("MinID", cRevCatTypeCombine.MinId,true);

                SetSqlParameterValue("ErrMsg", null);
                SetSqlParameterValue("ErrID", null);

                SetOutParameterValues(cRevCatTypeCombine);

                using (IDataReader reader = Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // Each row yields only Amount, LocationId and LocationName, one entry per
                        // location. The revenue details stay on the argument as the caller
                        // supplied them.
                        cRevCatTypeCombineList.Add(new RevCatTypeCombine()
                        {
                            Amount = GetSqlParameterValue<decimal>("Amount"),

                            LocationId = GetSqlParameterValue<int>("LocationID"),
                            LocationName = GetSqlParameterValue<string>("LocationName"),
                        });
                    }
                }

                // Output parameters are read after the using block has closed the reader, because
                // ADO.NET only fills them once the reader is closed. Reading them inside the loop
                // would give unset values.
                cRevCatTypeCombine.ErrId = GetOutParameterValues<int>("ErrID");
                cRevCatTypeCombine.ErrMsg = GetOutParameterValues<string>("ErrMsg");
            }
            catch (Exception ex)
            {
                // An exception here sets ErrId to -1. Rows already added stay in the returned
                // list.
                cRevCatTypeCombine.ErrMsg = ex.Message;
                cRevCatTypeCombine.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return cRevCatTypeCombineList;
        }
    


    }
}
