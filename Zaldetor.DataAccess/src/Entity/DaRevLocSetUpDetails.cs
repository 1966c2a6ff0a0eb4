/*
 * Moves revenue location setup details between the entity objects and SQL Server stored
 * procedures. There are two ways of reaching the database. The update, delete and list methods use
 * the inherited ConfigureConnection, SetSqlParameterValue, Db, DbCmd and Reader members, which
 * each call sets up first and clears in its finally block. The bulk methods open their own
 * SqlConnection and SqlCommand and send location rows as a table-valued DataTable. Bulk inserts
 * send a description record, a category-type record and the location rows in one procedure call,
 * then copy the generated ids back onto the caller's objects. Failures never leave a method as
 * exceptions; they appear as ErrMsg with ErrId set to -1.
 */
using Zaldetor.Core.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// The update, delete and list methods share the inherited Db, DbCmd and Reader members, so
    /// each one sets them up through ConfigureConnection before adding parameters and nulls Db and
    /// DbCmd when done; the bulk methods use none of these members apart from
    /// SetOutParameterValues.
    /// </summary>
    public class DaRevLocSetUpDetails : DaBaseClass
    {
        /// <summary>
        /// Sends the fields of the passed object to the insert-or-update procedure and returns that
        /// same object. The object changes only on failure, when ErrMsg takes the exception text
        /// and ErrId becomes -1; otherwise ErrId keeps whatever value the caller left in it, so
        /// callers should set or check it themselves.
        /// </summary>
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_InsertOrUpdate(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            try
            {
                // Sets up the command for the named procedure before any parameter is attached to
                // it.
                ConfigureConnection("usp_RevenueLocationSetupDetails_InsertOrUpdate", Utils.Constants.Conn);

                SetSqlParameterValue("RevLocID", cRevenueLocationSetupDetails.RevLocId);
                SetSqlParameterValue("Amount", cRevenueLocationSetupDetails.Amount);
                SetSqlParameterValue("Createdby", cRevenueLocationSetupDetails.Createdby);
                SetSqlParameterValue("DateCreated", cRevenueLocationSetupDetails.DateCreated);
                SetSqlParameterValue("IsDeleted", cRevenueLocationSetupDetails.IsDeleted);
                SetSqlParameterValue("RevCatTypeID", cRevenueLocationSetupDetails.RevCatTypeId);
                SetSqlParameterValue("IsApproved", cRevenueLocationSetupDetails.IsApproved);
                SetSqlParameterValue("MaxApprovedCount", cRevenueLocationSetupDetails.MaxApprovedCount);
                SetSqlParameterValue("ApprovalCount", cRevenueLocationSetupDetails.ApprovalCount);
                SetSqlParameterValue("LocationID", cRevenueLocationSetupDetails.LocationId);
                // The affected-row count is discarded, so a call that changes no row still looks
                // like success.
                Db.ExecuteNonQuery(DbCmd);
            }
            catch (Exception oEx)
            {
                cRevenueLocationSetupDetails.ErrMsg = oEx.Message;
                cRevenueLocationSetupDetails.ErrId = -1;
            }
            finally
            {
                // Clearing Db and DbCmd on both success and failure means the next call must go
                // through ConfigureConnection again instead of reusing this command.
                Db = null; DbCmd = null;
            }
            return cRevenueLocationSetupDetails;
        }

        /// <summary>
        /// Creates a description record, a category-type record and its location amounts in one
        /// call to usp_RevSetupDescpCom_Insert. Parameters prefixed First, Second and Third feed
        /// the three stages; revdesc supplies the revenue, institution and creator ids to all of
        /// them. The result is a new object holding only ErrId and ErrMsg, while the generated ids
        /// are written back onto revdesc and revcatype.
        /// </summary>
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_InsertBulk(RevSetUpDescp revdesc, RevCatTypeSetup revcatype,DataTable datatable)
        {
            RevenueLocationSetupDetails cRevenueLocationSetupDetails = new RevenueLocationSetupDetails();
            // Declared outside the try so finally can dispose whatever was created; if the
            // SqlConnection constructor throws, both stay null and the null checks skip them.
            SqlConnection con = null;
            SqlCommand cmd = null;
            try
            {
                con = new SqlConnection(Utils.Constants.Conn);
                cmd = new SqlCommand("usp_RevSetupDescpCom_Insert", con);
                cmd.CommandType = CommandType.StoredProcedure;

                // Every scalar here is typed VarChar(50), so numeric ids reach the server as text
                // and any conversion is left to the procedure; a string longer than 50 characters
                // is cut to the parameter size.
                cmd.Parameters.Add("@FirstRevdespID", SqlDbType.VarChar, 50).Value=revdesc.RevdespId;
                cmd.Parameters.Add("@FirstCreatedby", SqlDbType.VarChar, 50).Value = revdesc.Createdby;
                cmd.Parameters.Add("@FirstFrequencyID", SqlDbType.VarChar, 50).Value = revdesc.FrequencyId;
                cmd.Parameters.Add("@FirstRevenueID", SqlDbType.VarChar, 50).Value = revdesc.RevenueId;
                cmd.Parameters.Add("@Alias", SqlDbType.VarChar, 50).Value = revdesc.Alias;
                cmd.Parameters.Add("@FirstMinID", SqlDbType.VarChar, 50).Value = revdesc.MinId;
                cmd.Parameters.Add("@FirstMaxAppConstant", SqlDbType.VarChar, 50).Value = revdesc.MaxApprovedCount;
                cmd.Parameters.Add("@FirstInstitutionCode", SqlDbType.VarChar, 50).Value = revdesc.InstitutionCode;
                cmd.Parameters.Add("@FirstCreatedByID", SqlDbType.VarChar, 50).Value = revdesc.CreatedById;
                cmd.Parameters.Add("@FirstCategoryName", SqlDbType.VarChar, 50).Value = revdesc.CategoryName;
                cmd.Parameters.Add("@FirstCategoryNameID", SqlDbType.VarChar, 50).Value = revdesc.CategoryId;

                // Output parameters carry nothing in; after ExecuteNonQuery their Value holds what
                // the procedure set, or DBNull if it set nothing.
                cmd.Parameters.Add("@RevdespID", SqlDbType.VarChar, 50);
                cmd.Parameters["@RevdespID"].Direction = ParameterDirection.Output;

                // Size 1000 bounds the error text the procedure can hand back.
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                // SetOutParameterValues receives revdesc here, before the command runs; the ids
                // the procedure produces are copied onto revdesc separately after execution.
                SetOutParameterValues(revdesc);

                /*START EXECUTE REVCATYPE*/
                cmd.Parameters.Add("@SecondCategoryName", SqlDbType.VarChar, 50).Value = revcatype.CategoryName;
                cmd.Parameters.Add("@SecondCategoryType", SqlDbType.VarChar, 50).Value = revcatype.CategoryType;
                cmd.Parameters.Add("@SecondCategoryNameID", SqlDbType.VarChar, 50).Value = revcatype.CategoryId;
                cmd.Parameters.Add("@SecondCategoryTypeID", SqlDbType.VarChar, 50).Value = revcatype.CategTypeId;
                cmd.Parameters.Add("@SecondCreatedby", SqlDbType.VarChar, 50).Value = revcatype.Createdby;
                cmd.Parameters.Add("@SecondMinID", SqlDbType.VarChar, 50).Value = revcatype.MinId;
                cmd.Parameters.Add("@SecondCreatedByID", SqlDbType.VarChar, 50).Value = revcatype.CreatedById;
                // The category-type stage takes its revenue and institution ids from revdesc
                // rather than revcatype, so both records refer to the same revenue and
                // institution.
                cmd.Parameters.Add("@SecondRevenueID", SqlDbType.VarChar, 50).Value = revdesc.RevenueId;
                cmd.Parameters.Add("@SecondInstitutionCode", SqlDbType.VarChar, 50).Value = revdesc.InstitutionCode;

                cmd.Parameters.Add("@RevCatTypeID", SqlDbType.VarChar, 50);
                cmd.Parameters["@RevCatTypeID"].Direction = ParameterDirection.Output;

                /*Setting Values*/
                SetOutParameterValues(revcatype);
                /*END EXECUTE REVCATYPE*/

                cmd.Parameters.Add("@ThirdRevLocID", SqlDbType.VarChar, 50).Value = revcatype.RevCatTypeId;
                // The third stage, which starts with @ThirdRevLocID just above, receives
                // revcatype.RevCatTypeId as the caller passed it, because the id generated in this
                // call is only read back after ExecuteNonQuery; creator id, approval count,
                // revenue and institution again come from revdesc.
                cmd.Parameters.Add("@ThirdCreatedby", SqlDbType.VarChar, 50).Value = revcatype.Createdby;
                cmd.Parameters.Add("@ThirdCreatedByID", SqlDbType.VarChar, 50).Value = revdesc.CreatedById;
                cmd.Parameters.Add("@ThirdMaxApprovedCount", SqlDbType.VarChar, 50).Value = revdesc.MaxApprovedCount;
                cmd.Parameters.Add("@ThirdRevenueID", SqlDbType.VarChar, 50).Value = revdesc.RevenueId;
                cmd.Parameters.Add("@ThirdInstitutionCode", SqlDbType.VarChar, 50).Value = revdesc.InstitutionCode;

                // The DataTable is sent as a table-valued parameter, so its columns must line up
                // with the table type the procedure declares for @LocationAmtType_Temp; an empty
                // table sends no location rows.
                cmd.Parameters.Add("@LocationAmtType_Temp",SqlDbType.Structured).Value = datatable;

                // A newly constructed SqlConnection is Closed, so this branch always opens it, and
                // only after every parameter is in place.
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }

                // ExecuteNonQuery runs all three stages in one round trip; its affected-row count
                // is only written to the console, and the outcome is judged from the output
                // parameters instead.
                Console.WriteLine(cmd.ExecuteNonQuery());

                // Convert.ToInt32 parses the VarChar output; an @ErrID left unset comes back as
                // DBNull, which Convert.ToInt32 rejects, and text such as "abc" fails to parse, so
                // either case lands in the catch and yields ErrId -1 with the conversion's
                // message.
                cRevenueLocationSetupDetails.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                // Convert.ToString turns a DBNull ErrMsg into an empty string.
                cRevenueLocationSetupDetails.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);
                // After a successful call revcatype.RevCatTypeId and revdesc.RevdespId hold the
                // new keys; if an earlier conversion throws, these assignments are skipped and the
                // objects keep their old ids.
                revcatype.RevCatTypeId = Convert.ToInt32(cmd.Parameters["@RevCatTypeID"].Value);
                revdesc.RevdespId = Convert.ToInt32(cmd.Parameters["@RevdespID"].Value);
            }
            catch (Exception oEx)
            {
                // Any failure, whether in connecting, executing or converting outputs, replaces
                // whatever the procedure reported with the exception message and ErrId -1.
                cRevenueLocationSetupDetails.ErrMsg = oEx.Message;
                cRevenueLocationSetupDetails.ErrId = -1;
            }
            finally
            {
                // Disposing the command and then the connection also closes the connection when
                // execution threw.
                if (cmd != null) cmd.Dispose();
                if (con != null) con.Dispose();
                con = null; cmd = null;
            }
            return cRevenueLocationSetupDetails;
        }

        public RevenueLocationSetupDetails RevenueLocationSetupDetails_RevisedInsertBulk(RevSetUpDescp revdesc, RevCatTypeSetup revcatype, DataTable datatable)
        {
            RevenueLocationSetupDetails cRevenueLocationSetupDetails = new RevenueLocationSetupDetails();
            SqlConnection con = null;
            SqlCommand cmd = null;
            try
            {
                con = new SqlConnection(Utils.Constants.Conn);
                cmd = new SqlCommand("usp_RevSetupDescpCom_Revised&Insert", con);
                cmd.CommandType = CommandType.StoredProcedure;
                
                cmd.Parameters.Add("@FirstCreatedby", SqlDbType.VarChar, 50).Value = revdesc.Createdby;
                // With BigInt parameters the values are converted on the client when the command
                // executes, so an id that cannot become a 64-bit integer raises an exception there
                // and is reported as ErrId -1 without the procedure seeing it.
                cmd.Parameters.Add("@FirstFrequencyID", SqlDbType.BigInt, 50).Value = revdesc.FrequencyId;
                cmd.Parameters.Add("@FirstRevenueID", SqlDbType.BigInt, 50).Value = revdesc.RevenueId;
                cmd.Parameters.Add("@Alias", SqlDbType.VarChar, 50).Value = revdesc.Alias;
                cmd.Parameters.Add("@FirstMinID", SqlDbType.VarChar, 50).Value = revdesc.MinId;
                cmd.Parameters.Add("@FirstMaxAppConstant", SqlDbType.Int, 50).Value = revdesc.MaxApprovedCount;
                cmd.Parameters.Add("@FirstInstitutionCode", SqlDbType.BigInt, 50).Value = revdesc.InstitutionCode;
                cmd.Parameters.Add("@FirstCreatedByID", SqlDbType.BigInt, 50).Value = revdesc.CreatedById;
                cmd.Parameters.Add("@FirstCategoryName", SqlDbType.VarChar, 50).Value = revdesc.CategoryName;
                cmd.Parameters.Add("@FirstCategoryNameID", SqlDbType.BigInt, 50).Value = revdesc.CategoryId;

                // @RevdespID is a BigInt output here, so the Convert.ToInt32 after execution
                // throws OverflowException for an id above 2,147,483,647; that is reported as
                // ErrId -1 even though ExecuteNonQuery has already returned.
                cmd.Parameters.Add("@RevdespID", SqlDbType.BigInt, 50);
                cmd.Parameters["@RevdespID"].Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;

                // @ErrID is BigInt here rather than VarChar; the same DBNull and overflow rules
                // apply when it is converted to int below.
                cmd.Parameters.Add("@ErrID", SqlDbType.BigInt, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                SetOutParameterValues(revdesc);

                /*START EXECUTE REVCATYPE*/
                cmd.Parameters.Add("@SecondCategoryName", SqlDbType.VarChar, 50).Value = revcatype.CategoryName;
                cmd.Parameters.Add("@SecondCategoryType", SqlDbType.VarChar, 50).Value = revcatype.CategoryType;
                cmd.Parameters.Add("@SecondCategoryNameID", SqlDbType.BigInt, 50).Value = revcatype.CategoryId;
                cmd.Parameters.Add("@SecondCategoryTypeID", SqlDbType.BigInt, 50).Value = revcatype.CategTypeId;
                cmd.Parameters.Add("@SecondCreatedby", SqlDbType.VarChar, 50).Value = revcatype.Createdby;
                cmd.Parameters.Add("@SecondMinID", SqlDbType.BigInt, 50).Value = revcatype.MinId;
                cmd.Parameters.Add("@SecondCreatedByID", SqlDbType.BigInt, 50).Value = revcatype.CreatedById;
                cmd.Parameters.Add("@SecondRevenueID", SqlDbType.BigInt, 50).Value = revdesc.RevenueId;
                cmd.Parameters.Add("@SecondInstitutionCode", SqlDbType.BigInt, 50).Value = revdesc.InstitutionCode;

                // Unlike most ids in this method, @RevCatTypeID stays VarChar, so its value is
                // parsed from text when read back.
                cmd.Parameters.Add("@RevCatTypeID", SqlDbType.VarChar, 50);
                cmd.Parameters["@RevCatTypeID"].Direction = ParameterDirection.Output;

                /*Setting Values*/
                SetOutParameterValues(revcatype);
                /*END EXECUTE REVCATYPE*/

                cmd.Parameters.Add("@ThirdRevLocID", SqlDbType.BigInt, 50).Value = revcatype.RevCatTypeId;
                cmd.Parameters.Add("@ThirdCreatedby", SqlDbType.VarChar, 50).Value = revcatype.Createdby;
                cmd.Parameters.Add("@ThirdCreatedByID", SqlDbType.BigInt, 50).Value = revdesc.CreatedById;
                // @ThirdMaxApprovedCount is sent as VarChar, while @FirstMaxAppConstant carries
                // the same revdesc.MaxApprovedCount as Int.
                cmd.Parameters.Add("@ThirdMaxApprovedCount", SqlDbType.VarChar, 50).Value = revdesc.MaxApprovedCount;
                cmd.Parameters.Add("@ThirdRevenueID", SqlDbType.BigInt, 50).Value = revdesc.RevenueId;
                cmd.Parameters.Add("@ThirdInstitutionCode", SqlDbType.BigInt, 50).Value = revdesc.InstitutionCode;

                cmd.Parameters.Add("@LocationAmtType_Temp", SqlDbType.Structured).Value = datatable;

                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }

                Console.WriteLine(cmd.ExecuteNonQuery());
                
                cRevenueLocationSetupDetails.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                cRevenueLocationSetupDetails.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);
                revcatype.RevCatTypeId = Convert.ToInt32(cmd.Parameters["@RevCatTypeID"].Value);
                revdesc.RevdespId = Convert.ToInt32(cmd.Parameters["@RevdespID"].Value);

                // revcatype also receives the new description id, so a revcatype filled here
                // carries the RevdespId that RevenueLocationSetupDetails_RevisedInsertBulkEdit
                // sends as @RevdespID.
                revcatype.RevdespId = Convert.ToInt32(cmd.Parameters["@RevdespID"].Value);
            }
            catch (Exception oEx)
            {
                cRevenueLocationSetupDetails.ErrMsg = oEx.Message;
                cRevenueLocationSetupDetails.ErrId = -1;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (con != null) con.Dispose();
                con = null; cmd = null;
            }
            return cRevenueLocationSetupDetails;
        }

        /// <summary>
        /// Calls the same usp_RevSetupDescpCom_Revised&amp;Insert procedure with the same parameter
        /// names as RevenueLocationSetupDetails_RevisedInsertBulk, but declares every scalar
        /// parameter as VarChar(50), leaving id conversion to the server; results are copied onto
        /// revdesc and revcatype in the same way.
        /// </summary>
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_RevisedInsertBulkNew(RevSetUpDescp revdesc, RevCatTypeSetup revcatype, DataTable datatable)
        {
            RevenueLocationSetupDetails cRevenueLocationSetupDetails = new RevenueLocationSetupDetails();
            SqlConnection con = null;
            SqlCommand cmd = null;
            try
            {
                con = new SqlConnection(Utils.Constants.Conn);
                cmd = new SqlCommand("usp_RevSetupDescpCom_Revised&Insert", con);
                cmd.CommandType = CommandType.StoredProcedure;

                cmd.Parameters.Add("@FirstCreatedby", SqlDbType.VarChar, 50).Value = revdesc.Createdby;
                // Ids sent as VarChar skip the client-side integer conversion that the BigInt
                // version performs, so malformed ids reach the procedure as text.
                cmd.Parameters.Add("@FirstFrequencyID", SqlDbType.VarChar, 50).Value = revdesc.FrequencyId;

                cmd.Parameters.Add("@FirstRevenueID", SqlDbType.VarChar, 50).Value = revdesc.RevenueId;

                cmd.Parameters.Add("@Alias", SqlDbType.VarChar, 50).Value = revdesc.Alias;
                cmd.Parameters.Add("@FirstMinID", SqlDbType.VarChar, 50).Value = revdesc.MinId;

                cmd.Parameters.Add("@FirstMaxAppConstant", SqlDbType.VarChar, 50).Value = revdesc.MaxApprovedCount;

                cmd.Parameters.Add("@FirstInstitutionCode", SqlDbType.VarChar, 50).Value = revdesc.InstitutionCode;

                cmd.Parameters.Add("@FirstCreatedByID", SqlDbType.VarChar, 50).Value = revdesc.CreatedById;

                cmd.Parameters.Add("@FirstCategoryName", SqlDbType.VarChar, 50).Value = revdesc.CategoryName;
                cmd.Parameters.Add("@FirstCategoryNameID", SqlDbType.VarChar, 50).Value = revdesc.CategoryId;

                cmd.Parameters.Add("@RevdespID", SqlDbType.VarChar, 50);
                cmd.Parameters["@RevdespID"].Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                SetOutParameterValues(revdesc);

                /*START EXECUTE REVCATYPE*/
                cmd.Parameters.Add("@SecondCategoryName", SqlDbType.VarChar, 50).Value = revcatype.CategoryName;
                cmd.Parameters.Add("@SecondCategoryType", SqlDbType.VarChar, 50).Value = revcatype.CategoryType;
                cmd.Parameters.Add("@SecondCategoryNameID", SqlDbType.VarChar, 50).Value = revcatype.CategoryId;

                cmd.Parameters.Add("@SecondCategoryTypeID", SqlDbType.VarChar, 50).Value = revcatype.CategTypeId;

                cmd.Parameters.Add("@SecondCreatedby", SqlDbType.VarChar, 50).Value = revcatype.Createdby;

                cmd.Parameters.Add("@SecondMinID", SqlDbType.VarChar, 50).Value = revcatype.MinId;

                cmd.Parameters.Add("@SecondCreatedByID", SqlDbType.VarChar, 50).Value = revcatype.CreatedById;

                cmd.Parameters.Add("@SecondRevenueID", SqlDbType.VarChar, 50).Value = revdesc.RevenueId;

                cmd.Parameters.Add("@SecondInstitutionCode", SqlDbType.VarChar, 50).Value = revdesc.InstitutionCode;

                cmd.Parameters.Add("@RevCatTypeID", SqlDbType.VarChar, 50);
                cmd.Parameters["@RevCatTypeID"].Direction = ParameterDirection.Output;

                /*Setting Values*/
                SetOutParameterValues(revcatype);
                /*END EXECUTE REVCATYPE*/

                cmd.Parameters.Add("@ThirdRevLocID", SqlDbType.VarChar, 50).Value = revcatype.RevCatTypeId;

                cmd.Parameters.Add("@ThirdCreatedby", SqlDbType.VarChar, 50).Value = revcatype.Createdby;

                cmd.Parameters.Add("@ThirdCreatedByID", SqlDbType.VarChar, 50).Value = revdesc.CreatedById;

                cmd.Parameters.Add("@ThirdMaxApprovedCount", SqlDbType.VarChar, 50).Value = revdesc.MaxApprovedCount;

                cmd.Parameters.Add("@ThirdRevenueID", SqlDbType.VarChar, 50).Value = revdesc.RevenueId;

                cmd.Parameters.Add("@ThirdInstitutionCode", SqlDbType.VarChar, 50).Value = revdesc.InstitutionCode;
                cmd.Parameters.Add("@LocationAmtType_Temp", SqlDbType.Structured).Value = datatable;

                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }

                Console.WriteLine(cmd.ExecuteNonQuery());

                // @ErrID is VarChar here, so a returned "0" parses to 0, while DBNull or
                // non-numeric text throws and ends in ErrId -1.
                cRevenueLocationSetupDetails.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                cRevenueLocationSetupDetails.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);
                revcatype.RevCatTypeId = Convert.ToInt32(cmd.Parameters["@RevCatTypeID"].Value);
                revdesc.RevdespId = Convert.ToInt32(cmd.Parameters["@RevdespID"].Value);

                // Copying @RevdespID onto revcatype as well lets that object be passed to
                // RevenueLocationSetupDetails_RevisedInsertBulkEdit with its description id
                // already set.
                revcatype.RevdespId = Convert.ToInt32(cmd.Parameters["@RevdespID"].Value);
            }
            catch (Exception oEx)
            {
                cRevenueLocationSetupDetails.ErrMsg = oEx.Message;
                cRevenueLocationSetupDetails.ErrId = -1;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (con != null) con.Dispose();
                con = null; cmd = null;
            }
            return cRevenueLocationSetupDetails;
        }

        /// <summary>
        /// Edits the location amounts of an existing category type through
        /// usp_RevSetupDescpCom_Revised&amp;Edit. It takes no description object, so revcatype has
        /// to carry RevdespId, MinId, RevCatTypeId and the creator, revenue and institution values,
        /// for example as filled in by a revised insert. Only ErrId and ErrMsg come back; no ids
        /// are copied onto revcatype.
        /// </summary>
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_RevisedInsertBulkEdit(RevCatTypeSetup revcatype, DataTable datatable)
        {
            RevenueLocationSetupDetails cRevenueLocationSetupDetails = new RevenueLocationSetupDetails();
            SqlConnection con = null;
            SqlCommand cmd = null;
            try
            {
                con = new SqlConnection(Utils.Constants.Conn);
                cmd = new SqlCommand("usp_RevSetupDescpCom_Revised&Edit", con);
                cmd.CommandType = CommandType.StoredProcedure;

                // Outputs are added before the inputs here; stored procedure parameters are bound
                // by name, so their order in the collection does not matter.
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@Createdby", SqlDbType.VarChar, 50).Value = revcatype.Createdby;
                cmd.Parameters.Add("@CreatedByID", SqlDbType.VarChar, 50).Value = revcatype.CreatedById;
                cmd.Parameters.Add("@RevenueID", SqlDbType.VarChar, 50).Value = revcatype.RevenueId;
                cmd.Parameters.Add("@InstitutionCode", SqlDbType.VarChar, 50).Value = revcatype.InstitutionCode;

                cmd.Parameters.Add("@RevdespID", SqlDbType.VarChar, 50).Value = revcatype.RevdespId;
                cmd.Parameters.Add("@MinID", SqlDbType.VarChar, 50).Value = revcatype.MinId;
                cmd.Parameters.Add("@RevCatTypeID", SqlDbType.VarChar, 50).Value = revcatype.RevCatTypeId;

                // The edited rows are sent in the same table-valued shape as on insert.
                cmd.Parameters.Add("@LocationAmtType_Temp", SqlDbType.Structured).Value = datatable;

                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }

                Console.WriteLine(cmd.ExecuteNonQuery());

                // @ErrID is the only status the caller gets; a DBNull value throws on conversion
                // and becomes ErrId -1.
                cRevenueLocationSetupDetails.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                cRevenueLocationSetupDetails.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);
            }
            catch (Exception oEx)
            {
                cRevenueLocationSetupDetails.ErrMsg = oEx.Message;
                cRevenueLocationSetupDetails.ErrId = -1;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (con != null) con.Dispose();
                con = null; cmd = null;
            }
            return cRevenueLocationSetupDetails;
        }

        /// <summary>
        /// Sends only RevLocId to the delete procedure and returns the same object, changed only by
        /// ErrMsg and ErrId -1 on failure; the row count is not checked, so an id that matches
        /// nothing still looks like success.
        /// </summary>
        public RevenueLocationSetupDetails RevenueLocationSetupDetails_Delete(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            try
            {
                ConfigureConnection("usp_RevenueLocationSetupDetails_Delete", Utils.Constants.Conn);

                SetSqlParameterValue("RevLocID", cRevenueLocationSetupDetails.RevLocId);
                Db.ExecuteNonQuery(DbCmd);
            }
            catch (Exception oEx)
            {
                cRevenueLocationSetupDetails.ErrMsg = oEx.Message;
                cRevenueLocationSetupDetails.ErrId = -1;
            }
            finally
            {
                Db = null; DbCmd = null;
            }
            return cRevenueLocationSetupDetails;
        }

        /// <summary>
        /// Builds one record per row returned by usp_RevLocationBind for the given MinId,
        /// CategTypeId, RevdespId and InstitutionCode. The error goes onto the input object, not
        /// into the list, and the returned list holds whatever rows were added before an exception,
        /// possibly none. Callers need to check ErrId on the argument as well as the list.
        /// </summary>
        public List<RevenueLocationSetupDetails> RevenueLocationSetupDetails_List(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            List<RevenueLocationSetupDetails> lstRecord = null;
            try
            {
                // The list is created before any database work, so the method returns an empty
                // list rather than null when no rows come back or an early step fails.
                lstRecord = new List<RevenueLocationSetupDetails>();
                ConfigureConnection("usp_RevLocationBind", Utils.Constants.Conn);
                SetSqlParameterValue("MinID", cRevenueLocationSetupDetails.MinId, true);
                SetSqlParameterValue("CategTypeID", cRevenueLocationSetupDetails.CategTypeId, true);
                SetSqlParameterValue("RevdespID", cRevenueLocationSetupDetails.RevdespId, true);
                SetSqlParameterValue("InstitutionCode", cRevenueLocationSetupDetails.InstitutionCode, true);
                
                // The using block disposes the reader when the loop ends or throws, before the
                // finally clears Db and DbCmd.
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // Only four values are filled in, so Amount, IsApproved and the other ids
                        // keep their defaults on these records.
                        RevenueLocationSetupDetails oRecord = new RevenueLocationSetupDetails()
                        {
                            RevLocId = GetSqlParameterValue<int>("RevLocID"),
                            LocationName = GetSqlParameterValue<string>("LocationName"),
                            MinId = GetSqlParameterValue<int>("MinID"),
                            LocationId= GetSqlParameterValue<int>("LocationID")
                        };
                        lstRecord.Add(oRecord);
                    }
                }
            }
            catch (Exception oEx)
            {
                cRevenueLocationSetupDetails.ErrMsg = oEx.Message;
                cRevenueLocationSetupDetails.ErrId = -1;
            }
            finally
            {
                Db = null; DbCmd = null;
            }
            return lstRecord;
        }

        /// <summary>
        /// Lists location amounts from usp_RevAmountBind, filtered by MinId, RevLocId,
        /// InstitutionCode, RevdespId and RevCatTypeId, and adds Amount, RevCatTypeId and
        /// IsApproved to the location fields. Error handling and partial results work as in
        /// RevenueLocationSetupDetails_List.
        /// </summary>
        public List<RevenueLocationSetupDetails> RevLocatSetupDetails_ListAmt(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            List<RevenueLocationSetupDetails> lstRecord = null;
            try
            {
                lstRecord = new List<RevenueLocationSetupDetails>();

                ConfigureConnection("usp_RevAmountBind", Utils.Constants.Conn);

                SetSqlParameterValue("MinID", cRevenueLocationSetupDetails.MinId, true);

                SetSqlParameterValue("RevLocID", cRevenueLocationSetupDetails.RevLocId, true);

                SetSqlParameterValue("InstitutionCode", cRevenueLocationSetupDetails.InstitutionCode, true);

                SetSqlParameterValue("RevdespID", cRevenueLocationSetupDetails.RevdespId, true);

                SetSqlParameterValue("RevCatTypeID", cRevenueLocationSetupDetails.RevCatTypeId, true);

                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // Amount is read as a string, so its formatting is whatever the procedure
                        // returns.
                        RevenueLocationSetupDetails oRecord = new RevenueLocationSetupDetails()
                        {
                            RevLocId = GetSqlParameterValue<int>("RevLocID"),
                            Amount = GetSqlParameterValue<string>("Amount"),
                            RevCatTypeId = GetSqlParameterValue<int>("RevCatTypeID"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            LocationId = GetSqlParameterValue<int>("LocationID"),
                            LocationName = GetSqlParameterValue<string>("LocationName")
                        };
                        lstRecord.Add(oRecord);
                    }
                }
            }
            catch (Exception oEx)
            {
                cRevenueLocationSetupDetails.ErrMsg = oEx.Message;
                cRevenueLocationSetupDetails.ErrId = -1;
            }
            finally
            {
                Db = null; DbCmd = null;
            }
            return lstRecord;
        }

        /// <summary>
        /// Works like RevLocatSetupDetails_ListAmt, but calls usp_RevAmountBindAmt filtered only by
        /// MinId, RevenueId and InstitutionCode, and also sets RevenueId on each record.
        /// </summary>
        public List<RevenueLocationSetupDetails> RevLocatSetupDetails_BindAmt(RevenueLocationSetupDetails cRevenueLocationSetupDetails)
        {
            List<RevenueLocationSetupDetails> lstRecord = null;
            try
            {
                lstRecord = new List<RevenueLocationSetupDetails>();

                ConfigureConnection("usp_RevAmountBindAmt", Utils.Constants.Conn);

                SetSqlParameterValue("MinID", cRevenueLocationSetupDetails.MinId, true);

                SetSqlParameterValue("RevenueID", cRevenueLocationSetupDetails.RevenueId, true);

                SetSqlParameterValue("InstitutionCode", cRevenueLocationSetupDetails.InstitutionCode, true);

                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        RevenueLocationSetupDetails oRecord = new RevenueLocationSetupDetails()
                        {
                            RevLocId = GetSqlParameterValue<int>("RevLocID"),
                            Amount = GetSqlParameterValue<string>("Amount"),
                            RevenueId = GetSqlParameterValue<int>("RevenueID"),
                            RevCatTypeId = GetSqlParameterValue<int>("RevCatTypeID"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            LocationId = GetSqlParameterValue<int>("LocationID"),
                            LocationName = GetSqlParameterValue<string>("LocationName")
                        };
                        lstRecord.Add(oRecord);
                    }
                }
            }
            catch (Exception oEx)
            {
                cRevenueLocationSetupDetails.ErrMsg = oEx.Message;
                cRevenueLocationSetupDetails.ErrId = -1;
            }
            finally
            {
                Db = null; DbCmd = null;
            }
            // The list is returned even after a failure; ErrId -1 on the argument is the only sign
            // that it may be incomplete.
            return lstRecord;
        }
    }
}
