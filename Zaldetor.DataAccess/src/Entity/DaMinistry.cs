/*
 * Ministry records and their related mappings are stored and listed here, one stored procedure per
 * public method, all on Constants.Conn. The single-record and list methods use members inherited
 * from DaBaseClass in a fixed order. ConfigureConnection prepares Db and DbCmd,
 * SetSqlParameterValue adds the inputs, the command runs, and for lists each Reader row becomes a
 * new Ministry. The finally blocks null Db and DbCmd, so each call starts over. The three bulk
 * methods build their own SqlConnection and SqlCommand so they can pass a DataTable as a
 * table-valued parameter and read the @ErrID and @ErrMsg outputs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// Db, DbCmd and Reader are inherited and shared by every method of an instance. Each call
    /// reassigns them, and the finally blocks leave Db and DbCmd null.
    /// </summary>
    public class DaMinistry : DaBaseClass
    {
        /// <summary>
        /// Sends seven Ministry fields to usp_tblMinistry_InsertOrUpdate and returns the object it
        /// was given. On success ErrId and ErrMsg keep whatever the caller set. On any exception
        /// the catch stores the message and sets ErrId to -1, and the same object still comes back
        /// through the final return.
        /// </summary>
        public Ministry tblMinistry_InsertOrUpdate(Ministry cMinistry)
        {
            try
            {
                // Has to run first, because the previous call's finally left DbCmd null and every
                // parameter call below adds to the command this sets up.
                ConfigureConnection("usp_tblMinistry_InsertOrUpdate", Constants.Conn);
                SetSqlParameterValue("MinID", cMinistry.MinId);
                SetSqlParameterValue("MinName", cMinistry.MinName);
                SetSqlParameterValue("InstitutionCode", cMinistry.InstitutionCode);
                SetSqlParameterValue("Createdby", cMinistry.Createdby);
                SetSqlParameterValue("DateCreated", cMinistry.DateCreated);
                SetSqlParameterValue("IsDeleted", cMinistry.IsDeleted);
                SetSqlParameterValue("MinistryCode", cMinistry.MinistryCode);
                Db.ExecuteNonQuery(DbCmd);
                return cMinistry;
            }
            catch (Exception ex)
            {
                cMinistry.ErrMsg = ex.Message;
                cMinistry.ErrId = -1;
            }
            finally
            {
                // Runs on both the success and failure paths, so no later method on this instance
                // can pick up a command configured for this procedure.
                Db = null;
                DbCmd = null;
            }
            return cMinistry;
        }
       
        /// <summary>
        /// Deletes by MinID alone. It returns the input object on success and null on any
        /// exception, with the exception discarded, so null is the only failure signal.
        /// </summary>
        public Ministry tblMinistry_Delete(Ministry cMinistry)
        {
            try
            {
                ConfigureConnection("usp_tblMinistry_Delete", Constants.Conn);
                SetSqlParameterValue("MinID", cMinistry.MinId);
                Db.ExecuteNonQuery(DbCmd);
                return cMinistry;
            }
            catch (Exception)
            {
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }

        /// <summary>
        /// Lists ministries for cMinistry.InstitutionCode, each with only MinId, MinName and
        /// MinistryCode set. An empty list means no rows came back, while null means an exception
        /// was thrown.
        /// </summary>
        public List<Ministry> tblMinistry_List(Ministry cMinistry)
        {
            try
            {
                List<Ministry> lstMinistry = new List<Ministry>();
                ConfigureConnection("usp_Ministry_List", Constants.Conn);
                SetSqlParameterValue("InstitutionCode", cMinistry.InstitutionCode, true);
                // Reader is disposed when this block ends, so every row has to be consumed here
                // before the list is returned.
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        lstMinistry.Add(new Ministry()
                        {
                            MinId = GetSqlParameterValue<int>("MinID"),
                            MinName = GetSqlParameterValue<string>("MinName"),
                            MinistryCode = GetSqlParameterValue<string>("MinistryCode")

                        });

                    }
                }
                return lstMinistry;

            }
            catch (Exception)
            {
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }

        /// <summary>
        /// Runs usp_BusTypeApprovalList with the user id, the institution code and
        /// cMinistry.MinistryCodes, which is sent under the name Mincodes. Each row pairs a
        /// business type id and name with a ministry name.
        /// </summary>
        public List<Ministry> tblMinistry_BusTypeAppList(Ministry cMinistry,int userId)
        {
            try
            {
                List<Ministry> lstMinistry = new List<Ministry>();
                ConfigureConnection("usp_BusTypeApprovalList", Constants.Conn);
                SetSqlParameterValue("UserID", userId, true);
                SetSqlParameterValue("InstitutionCode", cMinistry.InstitutionCode, true);
                SetSqlParameterValue("Mincodes", cMinistry.MinistryCodes, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // The row's MinistryCodes column goes into the singular MinistryCode
                        // property.
                        lstMinistry.Add(new Ministry()
                        {
                            CoybustypeId = GetSqlParameterValue<int>("CoybustypeID"),
                            MinName = GetSqlParameterValue<string>("MinName"),
                           MinistryCode = GetSqlParameterValue<string>("MinistryCodes"),
                            Coybustypename = GetSqlParameterValue<string>("Coybustypename")

                        });

                    }
                }
                return lstMinistry;

            }
            catch (Exception)
            {
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }

        /// <summary>
        /// Uses the same row mapping as tblMinistry_BusTypeAppList but sends no ministry-code
        /// filter, only the user id and institution code. It returns null on any exception.
        /// </summary>
        public List<Ministry> tblMinistry_BusTypeAppAllList(Ministry cMinistry, int userId)
        {
            try
            {
                List<Ministry> lstMinistry = new List<Ministry>();
                ConfigureConnection("usp_BusTypeApprovalAllList", Constants.Conn);
                SetSqlParameterValue("UserID", userId, true);
                SetSqlParameterValue("InstitutionCode", cMinistry.InstitutionCode, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        lstMinistry.Add(new Ministry()
                        {
                            CoybustypeId = GetSqlParameterValue<int>("CoybustypeID"),
                            MinName = GetSqlParameterValue<string>("MinName"),
                            MinistryCode = GetSqlParameterValue<string>("MinistryCodes"),
                            Coybustypename = GetSqlParameterValue<string>("Coybustypename")

                        });

                    }
                }
                return lstMinistry;

            }
            catch (Exception)
            {
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }
        /// <summary>
        /// Sends the rows of datatable to usp_BusinessTypeName_InsertBulk as one table-valued
        /// parameter, along with header values from cMinistry. The result is a new Ministry whose
        /// ErrId and ErrMsg come from the procedure's output parameters. cMinistry is not changed.
        /// </summary>
        public Ministry BusinessTypeName_InsertBulk(Ministry cMinistry, DataTable datatable)
        {
            Ministry oMinistry = new Ministry();
            SqlConnection con = null;
            SqlCommand cmd = null;
            try
            {
                 con = new SqlConnection(Constants.Conn);
                cmd = new SqlCommand("usp_BusinessTypeName_InsertBulk", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@FirstMinCode", SqlDbType.VarChar, 50).Value = cMinistry.MinistryCodes;
                cmd.Parameters.Add("@FirstInstitutionCode", SqlDbType.BigInt, 50).Value = cMinistry.InstitutionCode;              
                cmd.Parameters.Add("@FirstCreatedby", SqlDbType.VarChar, 50).Value = cMinistry.Createdby;
                cmd.Parameters.Add("@FirstCreatedbyId", SqlDbType.BigInt, 50).Value = cMinistry.CreatedbyId;
                // Both status outputs must be added before execution, and their values are read
                // only after ExecuteNonQuery returns.
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                // The DataTable's columns have to match the table type the procedure declares for
                // this parameter. Otherwise execution throws and the catch reports ErrId -1.
                cmd.Parameters.Add("@BusinessTypeName_Temp", SqlDbType.Structured).Value = datatable;
                // The connection is always new at this point, so this check always passes. The
                // connection is opened here and disposed in the finally block.
                if (con.State == ConnectionState.Closed)
                    con.Open();
                // Only the affected-row count goes to the console. The outcome the caller sees
                // comes from the output parameters read next.
                Console.WriteLine(cmd.ExecuteNonQuery());
                // @ErrID is declared VarChar, so Convert.ToInt32 parses its text. For example, "0"
                // becomes 0, while a non-numeric or null value throws and ends in the catch as
                // ErrId -1.
                oMinistry.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                oMinistry.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);

            }
            catch (Exception ex)
            {
                oMinistry.ErrMsg = ex.Message;
                oMinistry.ErrId = -1;
            }
            finally
            {
                // Disposing on every path also closes the connection opened above.
                if (cmd != null) cmd.Dispose();
                if (con != null) con.Dispose();
                con = null;
                cmd = null;
            }
            return oMinistry;
        }
        public Ministry RevParentChildMap_InsertBulk(Ministry cMinistry, DataTable datatable)
        {
            Ministry oMinistry = new Ministry();
            SqlConnection con = null;
            SqlCommand cmd = null;
            try
            {
                con = new SqlConnection(Constants.Conn);
                cmd = new SqlCommand("usp_RevParentChildMap_InsertBulk", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@ParentMinId", SqlDbType.VarChar, 50).Value = cMinistry.MinId;
                cmd.Parameters.Add("@ParentRevMapId", SqlDbType.BigInt, 50).Value = cMinistry.RevParMapId;
                cmd.Parameters.Add("@InstitutionCode", SqlDbType.VarChar, 50).Value = cMinistry.InstitutionCode;
                cmd.Parameters.Add("@ParentCreatedbyId", SqlDbType.BigInt, 50).Value = cMinistry.CreatedbyId;
                // The same CreatedbyId is sent as both the parent and the child creator.
                cmd.Parameters.Add("@ChildCreatedbyId", SqlDbType.BigInt, 50).Value = cMinistry.CreatedbyId;
                cmd.Parameters.Add("@RevParMapID", SqlDbType.VarChar, 50);
                cmd.Parameters["@RevParMapID"].Direction = ParameterDirection.Output;
                SetOutParameterValues(cMinistry);
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@RevenueChildMap_Temp", SqlDbType.Structured).Value = datatable;
                if (con.State == ConnectionState.Closed)
                    con.Open();
                Console.WriteLine(cmd.ExecuteNonQuery());
                oMinistry.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                oMinistry.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);
                // Runs after ErrId and ErrMsg are copied. If @RevParMapID is null or non-numeric,
                // this throws, the catch overwrites the status with ErrId -1, and
                // cMinistry.RevParMapId keeps its earlier value.
                cMinistry.RevParMapId = Convert.ToInt32(cmd.Parameters["@RevParMapID"].Value);

            }
            catch (Exception ex)
            {
                oMinistry.ErrMsg = ex.Message;
                oMinistry.ErrId = -1;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (con != null) con.Dispose();
                con = null;
                cmd = null;
            }
            return oMinistry;
        }
        public Ministry CategoryDetailsMap_InsertBulk(Ministry cMinistry, DataTable datatable)
        {
            Ministry oMinistry = new Ministry();
            SqlConnection con = null;
            SqlCommand cmd = null;
            try
            {
                con = new SqlConnection(Constants.Conn);
                 cmd = new SqlCommand("usp_CategoryDetailsMap_InsertBulk", con)
                {
                    CommandType = CommandType.StoredProcedure
                };
                cmd.Parameters.Add("@BusinessClassName", SqlDbType.VarChar, 100).Value = cMinistry.BusinessClassName;
                cmd.Parameters.Add("@BusinessClassId", SqlDbType.BigInt, 50).Value = cMinistry.BusinessClassId;
                cmd.Parameters.Add("@MinName", SqlDbType.VarChar,100).Value = cMinistry.MinName;
                cmd.Parameters.Add("@MinId", SqlDbType.BigInt, 50).Value = cMinistry.MinId;
                cmd.Parameters.Add("@Createdby", SqlDbType.VarChar, 100).Value = cMinistry.Createdby;
                cmd.Parameters.Add("@InstitutionCode", SqlDbType.BigInt, 50).Value = cMinistry.InstitutionCode;
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@CategoryDetailsMap_Temp", SqlDbType.Structured).Value = datatable;
                if (con.State == ConnectionState.Closed)
                    con.Open();
                Console.WriteLine(cmd.ExecuteNonQuery());
                oMinistry.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                oMinistry.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);

            }
            catch (Exception ex)
            {
                oMinistry.ErrMsg = ex.Message;
                oMinistry.ErrId = -1;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (con != null) con.Dispose();
                con = null;
                cmd = null;
            }
            return oMinistry;
        }
    }
}
