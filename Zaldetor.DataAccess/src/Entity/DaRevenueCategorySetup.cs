/*
 * Runs the revenue category stored procedures that bulk-insert, insert, check, delete and list
 * category setup rows. The first three methods each build their own SqlConnection and SqlCommand,
 * add VarChar inputs plus the output parameters @ErrMsg and @ErrID, execute, and copy those
 * outputs onto a new result object. The other four use members inherited from DaBaseClass
 * (ConfigureConnection, SetSqlParameterValue, Db, DbCmd, Reader), configure the command first, and
 * set Db and DbCmd to null in their finally blocks, so every call must configure again before it
 * executes. Most failures come back as ErrId -1 with the exception text in ErrMsg, but Delete and
 * List return null instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// Each public method is self-contained: it takes a RevenueCategorySetup carrying the inputs
    /// and returns either a result object, the same input object, or a list.
    /// </summary>
    public class DaRevenueCategorySetup : DaBaseClass
    {
        public RevenueCategorySetup RevenueCategorySetup_BulkInsert(RevenueCategorySetup cRevenueCategorySetup, DataTable datatable)
        {
            RevenueCategorySetup result = new RevenueCategorySetup();
            SqlConnection cnn = null;
            SqlCommand cmd;
            try
            {
              
                // A fresh connection is made on every call, and the finally block disposes of it
                // whether the call succeeds or throws.
                cnn = new SqlConnection(Constants.Conn);
                cmd = new SqlCommand("usp_CategoryGrpTypeDetails_Insert", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@CategoryName", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.CategoryName;
                cmd.Parameters.Add("@SecondRevenueID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.RevenueId;
                cmd.Parameters.Add("@MinID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.MinId;
                cmd.Parameters.Add("@Createdby", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.Createdby;
                cmd.Parameters.Add("@CreatedByID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.CreatedbyId;
                cmd.Parameters.Add("@InstitutionCode", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.InstitutionCode;
                cmd.Parameters.Add("@SecondMinID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.MinId;
                cmd.Parameters.Add("@SecondCreatedby", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.Createdby;
                cmd.Parameters.Add("@SecondCreatedByID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.CreatedbyId;
                // The two output parameters carry the procedure's own status. @ErrID is declared
                // as VarChar but is read back as an int further down.
                cmd.Parameters.Add("@ErrMsg", System.Data.SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = System.Data.ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", System.Data.SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = System.Data.ParameterDirection.Output;
                SetOutParameterValues(result);
                // SqlDbType.Structured is what makes ADO.NET stream the DataTable to the server as
                // a table-valued parameter.
                cmd.Parameters.Add("@CategoryGrpTypeDetails_Temp", System.Data.SqlDbType.Structured).Value = datatable;
                if (cnn.State == ConnectionState.Closed)
                {
                    cnn.Open();
                }              
                // The affected-row count from ExecuteNonQuery goes only to the console and is not
                // placed on the result.
                Console.WriteLine(cmd.ExecuteNonQuery());
                string msg = cmd.Parameters["@ErrMsg"].Value.ToString();
                // If the procedure leaves @ErrID unset, it comes back as DBNull, and
                // Convert.ToInt32 throws on DBNull. A non-numeric string throws in the same way.
                // Either exception lands in the catch below and becomes ErrId -1.
                result.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                result.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);
            }
            catch (Exception ex)
            {
                // This catches connection, execution and conversion errors alike. The -1 tells the
                // caller that the message is an exception text rather than a procedure output.
                result.ErrMsg = ex.Message;
                result.ErrId = -1;
            }
            finally
            {
                if (cnn != null)
                {
                    cnn.Dispose();
                }
                cnn = null;
                cmd = null;
            }
            return result;
        }

        public RevenueCategorySetup RevenueCategorySetup_BulkInsertMoreSubCat(RevenueCategorySetup cRevenueCategorySetup, DataTable datatable)
        {
            RevenueCategorySetup result = new RevenueCategorySetup();
            SqlConnection cnn = null;
            SqlCommand cmd;
            try
            {

                cnn = new SqlConnection(Constants.Conn);
                cmd = new SqlCommand("usp_InsertMoreSubCatDetails", cnn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@CategoryID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.CategoryId;
                cmd.Parameters.Add("@MinID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.MinId;
                cmd.Parameters.Add("@Createdby", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.Createdby;
                cmd.Parameters.Add("@CreatedByID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.CreatedbyId;
                cmd.Parameters.Add("@ErrMsg", System.Data.SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = System.Data.ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", System.Data.SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = System.Data.ParameterDirection.Output;
                SetOutParameterValues(result);
                cmd.Parameters.Add("@CategoryGrpTypeDetails_Temp", System.Data.SqlDbType.Structured).Value = datatable;
                if (cnn.State == ConnectionState.Closed)
                {
                    cnn.Open();
                }
                Console.WriteLine(cmd.ExecuteNonQuery());
                string msg = cmd.Parameters["@ErrMsg"].Value.ToString();
                // The same DBNull or format conversion rule applies here. A failure ends in the
                // catch with ErrId -1.
                result.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                result.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);
            }
            catch (Exception ex)
            {
                result.ErrMsg = ex.Message;
                result.ErrId = -1;
            }
            finally
            {
                if (cnn != null)
                {
                    cnn.Dispose();
                }
                cnn = null;
                cmd = null;
            }
            return result;
        }

        /// <summary>
        /// Binds the same scalar parameters as RevenueCategorySetup_BulkInsert but sends no table
        /// parameter, and it calls usp_CategoryGrpTypeDetails_SingleInsert.
        /// </summary>
        public RevenueCategorySetup RevenueCategorySetup_SingleInsert(RevenueCategorySetup cRevenueCategorySetup)
        {
            RevenueCategorySetup result = new RevenueCategorySetup();
            SqlConnection cnn = null;
            SqlCommand cmd;
            try
            {

                cnn = new SqlConnection(Constants.Conn);
                cmd = new SqlCommand("usp_CategoryGrpTypeDetails_SingleInsert", cnn);
                cmd.CommandType = CommandType.StoredProcedure;            
                cmd.Parameters.Add("@CategoryName", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.CategoryName;
                cmd.Parameters.Add("@SecondRevenueID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.RevenueId;
                cmd.Parameters.Add("@MinID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.MinId;
                cmd.Parameters.Add("@Createdby", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.Createdby;
                cmd.Parameters.Add("@CreatedByID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.CreatedbyId;
                cmd.Parameters.Add("@InstitutionCode", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.InstitutionCode;
                cmd.Parameters.Add("@SecondMinID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.MinId;
                cmd.Parameters.Add("@SecondCreatedby", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.Createdby;
                cmd.Parameters.Add("@SecondCreatedByID", SqlDbType.VarChar, 50).Value = cRevenueCategorySetup.CreatedbyId;
                cmd.Parameters.Add("@ErrMsg", System.Data.SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = System.Data.ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", System.Data.SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = System.Data.ParameterDirection.Output;
                SetOutParameterValues(result);                              
                if (cnn.State == ConnectionState.Closed)
                {
                    cnn.Open();
                }
                // The row count is again only printed to the console. Success or failure is read
                // solely from the @ErrID and @ErrMsg outputs.
                Console.WriteLine(cmd.ExecuteNonQuery());
                string msg = cmd.Parameters["@ErrMsg"].Value.ToString();
                result.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                result.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);
            }
            catch (Exception ex)
            {
                result.ErrMsg = ex.Message;
                result.ErrId = -1;
            }
            finally
            {
                if (cnn != null)
                {
                    cnn.Dispose();
                }
                cnn = null;
                cmd = null;
            }
            return result;
        }

        /// <summary>
        /// Updates and returns the object it is given. The procedure has to return two result sets:
        /// a status row with ResponseCode and ResponseMsg, followed by the category row. On success
        /// only CategoryName is overwritten. ErrId and ErrMsg are not set on success, so they keep
        /// whatever values the caller passed in.
        /// </summary>
        public RevenueCategorySetup RevenueCategoryCheck(RevenueCategorySetup cRevenueCategorySetup)
        {

            try
            {
                ConfigureConnection("Stp_RevCategoryCheck", Constants.Conn);
                SetSqlParameterValue("CategoryName", cRevenueCategorySetup.CategoryName);
                SetSqlParameterValue("InstitutionCode", cRevenueCategorySetup.InstitutionCode);
                SetSqlParameterValue("MinID", cRevenueCategorySetup.MinId);
                SetSqlParameterValue("RevenueID", cRevenueCategorySetup.RevenueId);

                var ds = Db.ExecuteDataSet(DbCmd);
                // Success requires exactly two tables, a first status row whose ResponseCode is
                // the string "0", and at least one row in the second table. Because of the "as
                // string" cast, a numeric ResponseCode column yields null, which fails the check.
                // For example, ResponseCode 0 stored as an int takes the error branch.
                if (ds.Tables.Count == 2
                    && ds.Tables[0].Rows.Count > 0 && ds.Tables[0].Rows[0]["ResponseCode"] as string == "0"
                    && ds.Tables[1].Rows.Count > 0)
                {
                    var row = ds.Tables[1].Rows[0];
                    cRevenueCategorySetup.CategoryName = (row["CategoryName"] as string);
                }
                else
                {
                    string message = "Error occur";
                    // When the status table exists but is empty, the generic "Error occur" text
                    // remains. When the data set has no tables at all, indexing Tables[0] throws,
                    // and the catch records that exception's message instead.
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        message = ds.Tables[0].Rows[0]["ResponseMsg"] as string;
                    }
                    cRevenueCategorySetup.ErrId = -1;
                    cRevenueCategorySetup.ErrMsg = message;
                }
            }
            catch (Exception ex)
            {
                cRevenueCategorySetup.ErrMsg = ex.Message;
                cRevenueCategorySetup.ErrId = -1;
            }
            finally
            {
                // Clearing the shared Db and DbCmd means no later method can reuse this command.
                // Each method calls ConfigureConnection again before it runs.
                Db = null;
                DbCmd = null;
            }
            return cRevenueCategorySetup;
        }

        /// <summary>
        /// Calls usp_CategoryGrpTypeDetails_Insert through the helpers with a different set of
        /// parameter names than RevenueCategorySetup_BulkInsert uses, binding CategoryGrpName as
        /// CategID. It reads no output parameters, so on success no field is set and ErrId or
        /// ErrMsg change only when an exception is caught.
        /// </summary>
        public RevenueCategorySetup RevenueCategorySetup_Insert(RevenueCategorySetup cRevenueCategorySetup)
        {
            try
            {
                ConfigureConnection("usp_CategoryGrpTypeDetails_Insert", Constants.Conn);
                SetSqlParameterValue("CategID", cRevenueCategorySetup.CategoryGrpName);
                SetSqlParameterValue("CategoryName", cRevenueCategorySetup.CategoryName);
                SetSqlParameterValue("Createdby", cRevenueCategorySetup.Createdby);
                SetSqlParameterValue("CreatedbyID", cRevenueCategorySetup.CreatedbyId);
                SetSqlParameterValue("MinID", cRevenueCategorySetup.MinId);
                SetSqlParameterValue("InstitutionCode", cRevenueCategorySetup.InstitutionCode);
                Db.ExecuteNonQuery(DbCmd);
            }
            catch (Exception ex)
            {
                cRevenueCategorySetup.ErrMsg = ex.Message;
                cRevenueCategorySetup.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cRevenueCategorySetup;
        }

        /// <summary>
        /// Returns the input on success and null on any exception, so callers detect failure by a
        /// null result rather than by ErrId. The finally block still runs after either return has
        /// been chosen.
        /// </summary>
        public RevenueCategorySetup RevenueCategorySetup_Delete(RevenueCategorySetup cRevenueCategorySetup)
        {
            try
            {

                ConfigureConnection("usp_RevenueCategorySetup_Delete", Constants.Conn);
                SetSqlParameterValue("CategoryTypeID", cRevenueCategorySetup.CategoryTypeId);
                Db.ExecuteNonQuery(DbCmd);
                return cRevenueCategorySetup;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
        }

        /// <summary>
        /// Returns one new RevenueCategorySetup per row read, an empty list when the procedure
        /// returns no rows, and null when anything throws.
        /// </summary>
        public List<RevenueCategorySetup> RevenueCategorySetup_List(RevenueCategorySetup cRevenueCategorySetup)
        {
            List<RevenueCategorySetup> ret = null;
            try
            {
                ret = new List<RevenueCategorySetup>();
                ConfigureConnection("usp_RevenueCategorySetup_List", Constants.Conn);
                SetSqlParameterValue("CategoryTypeID", cRevenueCategorySetup.CategoryTypeId, true);
                Reader = Db.ExecuteReader(DbCmd);
                // The using block disposes of the reader after the loop, including when a
                // conversion inside the loop throws.
                using (Reader)
                {
                    while (Reader.Read())
                    {
                        var dtl = new RevenueCategorySetup();
                        // Each field is filled from the column of the given name with the
                        // requested type. CategoryTypeID, CreatedbyID, MinID and InstitutionCode
                        // are read as int, even though the insert methods send them as VarChar.
                        dtl.CategoryTypeId = GetSqlParameterValue<int>("CategoryTypeID");
                        dtl.CategoryName = GetSqlParameterValue<string>("CategoryName");
                        dtl.Createdby = GetSqlParameterValue<string>("Createdby");
                        dtl.CreatedbyId = GetSqlParameterValue<int>("CreatedbyID");
                        dtl.DateCreated = GetSqlParameterValue<DateTime>("DateCreated");
                        dtl.IsDeleted = GetSqlParameterValue<Boolean>("IsDeleted");
                        dtl.MinId = GetSqlParameterValue<int>("MinID");
                        dtl.InstitutionCode = GetSqlParameterValue<int>("InstitutionCode");
                        ret.Add(dtl);
                    }
                }
                return ret;
            }
            catch (Exception)
            {
                // Any rows already collected are discarded, and the caller receives null rather
                // than a partial list.
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
        }
    }
}
