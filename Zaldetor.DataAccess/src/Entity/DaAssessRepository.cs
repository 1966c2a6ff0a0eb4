/*
 * Stores and lists assessment repository records through SQL Server stored procedures, one
 * procedure per public method. The single-record writes and all list queries use the inherited
 * ConfigureConnection, SetSqlParameterValue and GetSqlParameterValue helpers, and each of them
 * clears Db and DbCmd in its finally block. The bulk writes instead build their own SqlConnection
 * and SqlCommand, bind every parameter explicitly and pass detail rows as a table-valued
 * parameter. Exceptions raised inside every try block are caught rather than rethrown. The message
 * lands in ErrMsg with ErrId -1: on the argument for the helper-based methods, and on a freshly
 * created return object for the SqlCommand-based ones.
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
    /// The methods share inherited instance members: ConfigureConnection sets them up, the
    /// execution uses them, and finally nulls them. Two calls on the same instance must therefore
    /// not overlap, or one call's parameters could be mixed into the other's command.
    /// </summary>
    public class DaAssessRepository : DaBaseClass
    {
        /// <summary>
        /// Sends every scalar field of the record to usp_AssessRepository_InsertOrUpdate and
        /// returns the same instance it received. Nothing generated by the database is read back,
        /// so AssReposId stays whatever the caller set. On failure, the caller finds the error in
        /// the returned object's ErrId and ErrMsg.
        /// </summary>
        public AssessRepository AssessRepository_InsertOrUpdate(AssessRepository cAssessRepository)
        {
            try
            {

                // Runs before any parameter is set, as in every helper-based method. Parameter
                // names are given here without the @ prefix, unlike the SqlCommand-based methods
                // further down.
                ConfigureConnection("usp_AssessRepository_InsertOrUpdate", Constants.Conn);
                SetSqlParameterValue("AssReposID", cAssessRepository.AssReposId);
                SetSqlParameterValue("AssReposRefNo", cAssessRepository.AssReposRefNo);
                SetSqlParameterValue("TaxYearID", cAssessRepository.TaxYearId);
                SetSqlParameterValue("Total", cAssessRepository.Total);
                SetSqlParameterValue("Createdby", cAssessRepository.Createdby);
                SetSqlParameterValue("DateCreated", cAssessRepository.DateCreated);
                SetSqlParameterValue("IsDeleted", cAssessRepository.IsDeleted);
                SetSqlParameterValue("MinID", cAssessRepository.MinId);
                SetSqlParameterValue("IsApproved", cAssessRepository.IsApproved);
                SetSqlParameterValue("MaxApprovedCount", cAssessRepository.MaxApprovedCount);
                SetSqlParameterValue("ApprovalCount", cAssessRepository.ApprovalCount);
                SetSqlParameterValue("RevPayerID", cAssessRepository.RevPayerId);
                SetSqlParameterValue("CreatedByID", cAssessRepository.CreatedById);
                SetSqlParameterValue("AgentID", cAssessRepository.AgentId);
                // MaxApprovedCount and MaxAppConstant go as two separate parameters here. The bulk
                // methods below send MaxApprovedCount under @AssMaxAppConstant instead, and they
                // do not read MaxAppConstant.
                SetSqlParameterValue("MaxAppConstant", cAssessRepository.MaxAppConstant);
                // No rows-affected count or output value is read, so success means only that no
                // exception was raised.
                Db.ExecuteNonQuery(DbCmd);
            }
            catch (Exception ex)
            {
                // The caller's own object carries the error back; the fields it was sent with are
                // left as they were.
                cAssessRepository.ErrMsg = ex.Message;
                cAssessRepository.ErrId = -1;

            }
            finally
            {
                // Runs on both the success and the failure path. Every helper-based method in this
                // class calls ConfigureConnection again before it uses these members.
                Db = null;
                DbCmd = null;
            }

            return cAssessRepository;
        }
        /// <summary>
        /// Runs usp_AutoMapPayer for one agent on a dedicated connection. Only scalar parameters
        /// are sent and no output parameters are declared, so an exception is the only error
        /// signal. That error is reported on a new AssessRepository, which is returned in place of
        /// the argument.
        /// </summary>
        public AssessRepository AutoAssMapPayer_BulkInsert(AssessRepository cAssessRepository)
        {
            // This is the fresh result object. On success it comes back with nothing set by this
            // method, so callers read ErrId from it and not from cAssessRepository.
            var cAssessment = new AssessRepository();
            // Declared outside try so that finally can reach it. It is still null if the
            // SqlConnection constructor throws, which the null check in finally allows for.
            SqlConnection con = null;
            try

            {
                con = new SqlConnection(Constants.Conn);
                // The command is built directly rather than through ConfigureConnection, so this
                // method neither reads nor clears Db and DbCmd.
                var cmd = new SqlCommand("usp_AutoMapPayer", con);
                cmd.CommandType = CommandType.StoredProcedure;
                // SqlClient ignores the size argument for fixed-length types such as BigInt. Each
                // property value is converted to the declared SqlDbType when the command executes;
                // a value that cannot be converted throws there and ends up in the catch.
                cmd.Parameters.Add("@AgentID", SqlDbType.BigInt, 50).Value = cAssessRepository.AgentId;
                // A null string property goes out as an unsupplied parameter rather than SQL NULL,
                // and SQL Server rejects that unless the procedure gives the parameter a default.
                cmd.Parameters.Add("@AgentName", SqlDbType.VarChar, 50).Value = cAssessRepository.AgentName;
                cmd.Parameters.Add("@AgentUTIN", SqlDbType.VarChar, 50).Value = cAssessRepository.AgentUtin;
                cmd.Parameters.Add("@Createdby", SqlDbType.VarChar, 50).Value = cAssessRepository.Createdby;
                cmd.Parameters.Add("@CreatedByID", SqlDbType.BigInt, 50).Value = cAssessRepository.CreatedById;
                cmd.Parameters.Add("@InstitutionCode", SqlDbType.BigInt, 50).Value = cAssessRepository.InstitutionCode;
                cmd.Parameters.Add("@MinID", SqlDbType.BigInt, 50).Value = cAssessRepository.MinId;
                cmd.Parameters.Add("@RevenueID", SqlDbType.BigInt, 50).Value = cAssessRepository.RevenueId;
                cmd.Parameters.Add("@LgaID", SqlDbType.BigInt, 100).Value = cAssessRepository.LgaId;
                cmd.Parameters.Add("@Email", SqlDbType.VarChar, 50).Value = cAssessRepository.Email;
                // Contact details here come from Telephone, Email and Address. The bulk methods
                // read the separate PhoneNumber and EmailAddress properties instead.
                cmd.Parameters.Add("@PhoneNO", SqlDbType.VarChar, 50).Value = cAssessRepository.Telephone;
                // Input strings longer than the declared size are truncated. For example, a
                // 250-character address is sent as its first 200 characters.
                cmd.Parameters.Add("@PresentAddress", SqlDbType.VarChar, 200).Value = cAssessRepository.Address;
                cmd.Parameters.Add("@Coybustypecode", SqlDbType.BigInt, 50).Value = cAssessRepository.Coybustypecode;

                // A newly constructed SqlConnection is always Closed, so this branch always opens
                // it.
                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                // ExecuteNonQuery returns the rows affected, or -1 when the procedure suppresses
                // row counts. The number is only written to the console and never decides success.
                Console.WriteLine(cmd.ExecuteNonQuery());


            }
            catch (Exception ex)
            {
                // Errors go on the fresh object, and the caller's cAssessRepository is left
                // untouched.
                cAssessment.ErrMsg = ex.Message;
                cAssessment.ErrId = -1;

            }
            finally
            {
                // Disposing closes the connection, which hands it back to the pool when pooling is
                // on. This runs whether the failure came from Open, from parameter conversion or
                // from the procedure.
                if (con != null) con.Dispose();
                con = null;
            }

            return cAssessment;
        }

        public AssessRepository AssessRepository_BulkInsert(AssessRepository cAssessRepository, DataTable datatable)
        {
            var cAssessment = new AssessRepository();
            SqlConnection con = null;
            SqlCommand cmd;
            try

            {
                con = new SqlConnection(Constants.Conn);
                cmd = new SqlCommand("usp_AssResposDetails_Insert", con);
                cmd.CommandType = CommandType.StoredProcedure;
                // Almost every scalar is declared VarChar, even where the property is numeric, so
                // the values reach the procedure as text. @GetSignatureSettings is the one
                // exception, sent as BigInt.
                cmd.Parameters.Add("@AssTaxYearID", SqlDbType.VarChar, 50).Value = cAssessRepository.TaxYearId;
                cmd.Parameters.Add("@AssTaxYear", SqlDbType.VarChar, 50).Value = cAssessRepository.TaxYear;
                cmd.Parameters.Add("@Date", SqlDbType.VarChar, 50).Value = cAssessRepository.Year;
                // AgentId is bound twice, here and to @DebtAgentID. MinId, Createdby and
                // CreatedById are each sent under an Ass and a Second name. Changing one source
                // property therefore changes both values the procedure sees.
                cmd.Parameters.Add("@AssAgentID", SqlDbType.VarChar, 100).Value = cAssessRepository.AgentId;
                cmd.Parameters.Add("@AgentUTIN", SqlDbType.VarChar, 100).Value = cAssessRepository.AgentUtin;
                cmd.Parameters.Add("@AgentName", SqlDbType.VarChar, 100).Value = cAssessRepository.AgentName;
                // Per-parameter sizes cap the values: a PhoneNumber over 20 characters or an
                // EmailAddress over 100 is truncated before sending.
                cmd.Parameters.Add("@PhoneNO", SqlDbType.VarChar, 20).Value = cAssessRepository.PhoneNumber;
                cmd.Parameters.Add("@Email", SqlDbType.VarChar, 100).Value = cAssessRepository.EmailAddress;
                cmd.Parameters.Add("@AssTotal", SqlDbType.VarChar, 50).Value = cAssessRepository.Total;
                cmd.Parameters.Add("@AssMinID", SqlDbType.VarChar, 50).Value = cAssessRepository.MinId;
                cmd.Parameters.Add("@AssCreatedby", SqlDbType.VarChar, 50).Value = cAssessRepository.Createdby;
                cmd.Parameters.Add("@AssCreatedByID", SqlDbType.VarChar, 50).Value = cAssessRepository.CreatedById;
                // @AssMaxAppConstant receives MaxApprovedCount.
                cmd.Parameters.Add("@AssMaxAppConstant", SqlDbType.VarChar, 50).Value = cAssessRepository.MaxApprovedCount;
                cmd.Parameters.Add("@GetSignatureSettings", SqlDbType.BigInt, 5).Value = cAssessRepository.SignatureSettings;
                cmd.Parameters.Add("@AssInstitutionCode", SqlDbType.VarChar, 50).Value = cAssessRepository.InstitutionCode;
                cmd.Parameters.Add("@SecondMinID", SqlDbType.VarChar, 50).Value = cAssessRepository.MinId;
                cmd.Parameters.Add("@SecondCreatedby", SqlDbType.VarChar, 50).Value = cAssessRepository.Createdby;
                cmd.Parameters.Add("@SecondCreatedByID", SqlDbType.VarChar, 50).Value = cAssessRepository.CreatedById;
                // TotalAmount and TotalUpaidLiabilities are separate properties from Total, which
                // is sent under @AssTotal above.
                cmd.Parameters.Add("@TotalAmount", SqlDbType.VarChar, 50).Value = cAssessRepository.TotalAmount;
                cmd.Parameters.Add("@UnpaidLiabilities", SqlDbType.VarChar, 50).Value = cAssessRepository.TotalUpaidLiabilities;
                cmd.Parameters.Add("@DebtAgentID", SqlDbType.VarChar, 50).Value = cAssessRepository.AgentId;
                cmd.Parameters.Add("@RevLocAddress", SqlDbType.VarChar, 50).Value = cAssessRepository.RevLocAddress;
                cmd.Parameters.Add("@AsstLocation", SqlDbType.VarChar, 50).Value = cAssessRepository.AsstLocation;
                cmd.Parameters.Add("@MerchantCode", SqlDbType.VarChar, 50).Value = cAssessRepository.MerchantCode;
                // Output parameters get no value but do need an explicit size, because SqlClient
                // refuses a variable-length output parameter of size 0. The 1000 here caps how
                // much of the message comes back.
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                // @ErrID is declared VarChar, so its value comes back as a string and is converted
                // to an int after execution.
                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                // cmd and con are locals that this call never receives. Whatever it does with the
                // caller's entity cannot add to or read the parameters of this command.
                SetOutParameterValues(cAssessRepository);
                // The DataTable is sent as a table-valued parameter. SqlClient matches its columns
                // to the server's table type by position, not by name, so the column order and
                // types in datatable must follow that type.
                cmd.Parameters.Add("@AssResposDetailType_Temp", SqlDbType.Structured).Value = datatable;

                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                // The returned row count is only printed; the outcome is taken from the output
                // parameters below.
                Console.WriteLine(cmd.ExecuteNonQuery());
                var archErr = cmd.Parameters["@ErrMsg"].Value.ToString();
                // Output values exist only once ExecuteNonQuery has returned. If the procedure
                // sets @ErrID to '0', ErrId becomes 0. If it leaves @ErrID NULL, the value is
                // DBNull and Convert.ToInt32 throws, so the catch sets ErrId to -1; non-numeric
                // text ends the same way.
                cAssessment.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                // Convert.ToString turns a NULL @ErrMsg (DBNull) into an empty string, so in that
                // case ErrMsg is empty rather than null.
                cAssessment.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);

            }
            catch (Exception ex)
            {
                // Any exception, including one from converting the output values, replaces
                // whatever the procedure reported with the exception message and -1.
                cAssessment.ErrMsg = ex.Message;
                cAssessment.ErrId = -1;

            }
            finally
            {
                // Runs whether or not Open or the execution succeeded; con is null-checked for the
                // case where its constructor threw.
                if (con != null) con.Dispose();
                con = null;
                cmd = null;

            }

            // ErrId and ErrMsg from this call are set on this returned object, not on
            // cAssessRepository.
            return cAssessment;
        }
        /// <summary>
        /// Matches AssessRepository_BulkInsert in every parameter, size and result-handling step;
        /// only the procedure name differs. Keep the two lists in step whenever either procedure's
        /// signature changes.
        /// </summary>
        public AssessRepository AssessRepository_BulkInsertAdditional(AssessRepository cAssessRepository, DataTable datatable)
        {
            var cAssessment = new AssessRepository();
            SqlConnection con = null;
            SqlCommand cmd;
            try

            {
                con = new SqlConnection(Constants.Conn);
                // This procedure name is the only line that differs from
                // AssessRepository_BulkInsert.
                cmd = new SqlCommand("usp_AssResposDetails_InsertAdditional", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@AssTaxYearID", SqlDbType.VarChar, 50).Value = cAssessRepository.TaxYearId;
                cmd.Parameters.Add("@AssTaxYear", SqlDbType.VarChar, 50).Value = cAssessRepository.TaxYear;
                cmd.Parameters.Add("@Date", SqlDbType.VarChar, 50).Value = cAssessRepository.Year;
                cmd.Parameters.Add("@AssAgentID", SqlDbType.VarChar, 100).Value = cAssessRepository.AgentId;
                cmd.Parameters.Add("@AgentUTIN", SqlDbType.VarChar, 100).Value = cAssessRepository.AgentUtin;
                cmd.Parameters.Add("@AgentName", SqlDbType.VarChar, 100).Value = cAssessRepository.AgentName;
                cmd.Parameters.Add("@PhoneNO", SqlDbType.VarChar, 20).Value = cAssessRepository.PhoneNumber;
                cmd.Parameters.Add("@Email", SqlDbType.VarChar, 100).Value = cAssessRepository.EmailAddress;
                cmd.Parameters.Add("@AssTotal", SqlDbType.VarChar, 50).Value = cAssessRepository.Total;
                cmd.Parameters.Add("@AssMinID", SqlDbType.VarChar, 50).Value = cAssessRepository.MinId;
                cmd.Parameters.Add("@AssCreatedby", SqlDbType.VarChar, 50).Value = cAssessRepository.Createdby;
                cmd.Parameters.Add("@AssCreatedByID", SqlDbType.VarChar, 50).Value = cAssessRepository.CreatedById;
                cmd.Parameters.Add("@AssMaxAppConstant", SqlDbType.VarChar, 50).Value = cAssessRepository.MaxApprovedCount;
                cmd.Parameters.Add("@GetSignatureSettings", SqlDbType.BigInt, 5).Value = cAssessRepository.SignatureSettings;
                cmd.Parameters.Add("@AssInstitutionCode", SqlDbType.VarChar, 50).Value = cAssessRepository.InstitutionCode;
                cmd.Parameters.Add("@SecondMinID", SqlDbType.VarChar, 50).Value = cAssessRepository.MinId;
                cmd.Parameters.Add("@SecondCreatedby", SqlDbType.VarChar, 50).Value = cAssessRepository.Createdby;
                cmd.Parameters.Add("@SecondCreatedByID", SqlDbType.VarChar, 50).Value = cAssessRepository.CreatedById;
                cmd.Parameters.Add("@TotalAmount", SqlDbType.VarChar, 50).Value = cAssessRepository.TotalAmount;
                cmd.Parameters.Add("@UnpaidLiabilities", SqlDbType.VarChar, 50).Value = cAssessRepository.TotalUpaidLiabilities;
                cmd.Parameters.Add("@DebtAgentID", SqlDbType.VarChar, 50).Value = cAssessRepository.AgentId;
                cmd.Parameters.Add("@RevLocAddress", SqlDbType.VarChar, 50).Value = cAssessRepository.RevLocAddress;
                cmd.Parameters.Add("@AsstLocation", SqlDbType.VarChar, 50).Value = cAssessRepository.AsstLocation;
                cmd.Parameters.Add("@MerchantCode", SqlDbType.VarChar, 50).Value = cAssessRepository.MerchantCode;
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                // As in AssessRepository_BulkInsert, this call receives the caller's entity and
                // never the local command.
                SetOutParameterValues(cAssessRepository);
                // The columns of datatable must follow, by position, the table type behind
                // @AssResposDetailType_Temp in this procedure.
                cmd.Parameters.Add("@AssResposDetailType_Temp", SqlDbType.Structured).Value = datatable;

                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                Console.WriteLine(cmd.ExecuteNonQuery());
                var archErr = cmd.Parameters["@ErrMsg"].Value.ToString();
                // The same conversion rule applies: a NULL or non-numeric @ErrID lands in the
                // catch with ErrId -1.
                cAssessment.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                cAssessment.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);


            }
            catch (Exception ex)
            {
                cAssessment.ErrMsg = ex.Message;
                cAssessment.ErrId = -1;

            }
            finally
            {
                if (con != null) con.Dispose();
                con = null;
                cmd = null;

            }

            return cAssessment;
        }

        public AssessRepository AssessRepository_ManualBulkInsert(AssessRepository cAssessRepository, DataTable datatable)
        {
            var cAssessment = new AssessRepository();
            SqlConnection con = null;
            SqlCommand cmd;
            try

            {
                con = new SqlConnection(Constants.Conn);
                cmd = new SqlCommand("usp_AssResposDetails_InsertManualBulk", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@AssTaxYearID", SqlDbType.VarChar, 50).Value = cAssessRepository.TaxYearId;
                // @GetSignatureSettings is VarChar here rather than BigInt, so the value reaches
                // the procedure as text.
                cmd.Parameters.Add("@GetSignatureSettings", SqlDbType.VarChar, 50).Value = cAssessRepository.SignatureSettings;
                cmd.Parameters.Add("@AssTaxYear", SqlDbType.VarChar, 50).Value = cAssessRepository.TaxYear;
                cmd.Parameters.Add("@Date", SqlDbType.VarChar, 50).Value = cAssessRepository.Year;
                cmd.Parameters.Add("@AssAgentID", SqlDbType.VarChar, 50).Value = cAssessRepository.AgentId;
                cmd.Parameters.Add("@AgentUTIN", SqlDbType.VarChar, 50).Value = cAssessRepository.AgentUtin;
                cmd.Parameters.Add("@AgentName", SqlDbType.VarChar, 100).Value = cAssessRepository.AgentName;
                // Total and TotalAmount go as Decimal rather than text. Size has no effect on
                // Decimal; without Precision and Scale set, they are taken from the value itself.
                cmd.Parameters.Add("@AssTotal", SqlDbType.Decimal, 50).Value = cAssessRepository.Total;
                cmd.Parameters.Add("@AssMinID", SqlDbType.VarChar, 50).Value = cAssessRepository.MinId;
                cmd.Parameters.Add("@AssCreatedby", SqlDbType.VarChar, 50).Value = cAssessRepository.Createdby;
                cmd.Parameters.Add("@AssCreatedByID", SqlDbType.VarChar, 50).Value = cAssessRepository.CreatedById;
                cmd.Parameters.Add("@AssMaxAppConstant", SqlDbType.VarChar, 50).Value = cAssessRepository.MaxApprovedCount;
                cmd.Parameters.Add("@AssInstitutionCode", SqlDbType.VarChar, 50).Value = cAssessRepository.InstitutionCode;
                cmd.Parameters.Add("@SecondMinID", SqlDbType.VarChar, 50).Value = cAssessRepository.MinId;
                // MinId is sent three times in this method, under @AssMinID, @SecondMinID and
                // @ThirdMinID.
                cmd.Parameters.Add("@ThirdMinID", SqlDbType.VarChar, 50).Value = cAssessRepository.MinId;
                cmd.Parameters.Add("@SecondCreatedby", SqlDbType.VarChar, 50).Value = cAssessRepository.Createdby;
                cmd.Parameters.Add("@SecondCreatedByID", SqlDbType.VarChar, 50).Value = cAssessRepository.CreatedById;
                cmd.Parameters.Add("@TotalAmount", SqlDbType.Decimal, 50).Value = cAssessRepository.TotalAmount;
                cmd.Parameters.Add("@DebtAgentID", SqlDbType.VarChar, 50).Value = cAssessRepository.AgentId;
                cmd.Parameters.Add("@RevLocAddress", SqlDbType.VarChar, 50).Value = cAssessRepository.RevLocAddress;
                cmd.Parameters.Add("@AsstLocation", SqlDbType.VarChar, 50).Value = cAssessRepository.AsstLocation;
                cmd.Parameters.Add("@MerchantCode", SqlDbType.VarChar, 50).Value = cAssessRepository.MerchantCode;
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                SetOutParameterValues(cAssessRepository);
                // Columns are matched by position to this parameter's table type, not to the one
                // the other bulk methods use.
                cmd.Parameters.Add("@ManualAssResposDetailsType_Temp", SqlDbType.Structured).Value = datatable;

                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                Console.WriteLine(cmd.ExecuteNonQuery());
                var archErr = cmd.Parameters["@ErrMsg"].Value.ToString();
                // A NULL or non-numeric @ErrID throws here and is reported by the catch as -1 with
                // the conversion message.
                cAssessment.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                cAssessment.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);

            }
            catch (Exception ex)
            {
                cAssessment.ErrMsg = ex.Message;
                cAssessment.ErrId = -1;

            }
            finally
            {
                if (con != null) con.Dispose();
                con = null;
                cmd = null;

            }

            return cAssessment;
        }

        public AssessRepository AssessRepository_BulkInsertRenew(AssessRepository cAssessRepository, DataTable datatable)
        {
            var cAssessment = new AssessRepository();
            SqlConnection con = null;
            SqlCommand cmd;
            try

            {
                con = new SqlConnection(Constants.Conn);
                cmd = new SqlCommand("usp_AssResposDetails_InsertBulk", con);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.Add("@AssTaxYearID", SqlDbType.VarChar, 50).Value = cAssessRepository.TaxYearId;
                cmd.Parameters.Add("@AssTaxYear", SqlDbType.VarChar, 50).Value = cAssessRepository.TaxYear;
                // PreviousYear is read by no other method in this class.
                cmd.Parameters.Add("@PreviousAssTaxYear", SqlDbType.VarChar, 50).Value = cAssessRepository.PreviousYear;
                cmd.Parameters.Add("@Date", SqlDbType.VarChar, 50).Value = cAssessRepository.Year;
                cmd.Parameters.Add("@AssAgentID", SqlDbType.VarChar, 100).Value = cAssessRepository.AgentId;
                cmd.Parameters.Add("@AgentUTIN", SqlDbType.VarChar, 50).Value = cAssessRepository.AgentUtin;
                cmd.Parameters.Add("@AgentName", SqlDbType.VarChar, 100).Value = cAssessRepository.AgentName;
                cmd.Parameters.Add("@PhoneNO", SqlDbType.VarChar, 20).Value = cAssessRepository.PhoneNumber;
                cmd.Parameters.Add("@Email", SqlDbType.VarChar, 200).Value = cAssessRepository.EmailAddress;
                // Several sizes here are wider than in AssessRepository_BulkInsert: 200 for @Email
                // instead of 100, and 150 instead of 50 for @DebtAgentID, @RevLocAddress and
                // @AsstLocation. @AgentUTIN is narrower, 50 instead of 100, so a 60-character UTIN
                // passes whole there but is cut to 50 here.
                cmd.Parameters.Add("@AssTotal", SqlDbType.VarChar, 500).Value = cAssessRepository.Total;
                cmd.Parameters.Add("@AssMinID", SqlDbType.VarChar, 100).Value = cAssessRepository.MinId;
                cmd.Parameters.Add("@AssCreatedby", SqlDbType.VarChar, 100).Value = cAssessRepository.Createdby;
                cmd.Parameters.Add("@AssCreatedByID", SqlDbType.VarChar, 50).Value = cAssessRepository.CreatedById;
                cmd.Parameters.Add("@AssMaxAppConstant", SqlDbType.VarChar, 50).Value = cAssessRepository.MaxApprovedCount;
                cmd.Parameters.Add("@GetSignatureSettings", SqlDbType.BigInt, 5).Value = cAssessRepository.SignatureSettings;
                cmd.Parameters.Add("@AssInstitutionCode", SqlDbType.VarChar, 50).Value = cAssessRepository.InstitutionCode;
                cmd.Parameters.Add("@SecondMinID", SqlDbType.VarChar, 100).Value = cAssessRepository.MinId;
                cmd.Parameters.Add("@SecondCreatedby", SqlDbType.VarChar, 50).Value = cAssessRepository.Createdby;
                cmd.Parameters.Add("@SecondCreatedByID", SqlDbType.VarChar, 50).Value = cAssessRepository.CreatedById;
                cmd.Parameters.Add("@TotalAmount", SqlDbType.VarChar, 100).Value = cAssessRepository.TotalAmount;
                cmd.Parameters.Add("@UnpaidLiabilities", SqlDbType.VarChar, 100).Value = cAssessRepository.TotalUpaidLiabilities;
                cmd.Parameters.Add("@DebtAgentID", SqlDbType.VarChar, 150).Value = cAssessRepository.AgentId;
                cmd.Parameters.Add("@RevLocAddress", SqlDbType.VarChar, 150).Value = cAssessRepository.RevLocAddress;
                cmd.Parameters.Add("@AsstLocation", SqlDbType.VarChar, 150).Value = cAssessRepository.AsstLocation;
                cmd.Parameters.Add("@MerchantCode", SqlDbType.VarChar, 50).Value = cAssessRepository.MerchantCode;
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;
                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                SetOutParameterValues(cAssessRepository);
                // This uses the same parameter name as AssessRepository_BulkInsert, so datatable
                // is laid out by position against whatever table type this procedure declares for
                // it.
                cmd.Parameters.Add("@AssResposDetailType_Temp", SqlDbType.Structured).Value = datatable;

                if (con.State == ConnectionState.Closed)
                {
                    con.Open();
                }
                Console.WriteLine(cmd.ExecuteNonQuery());
                var archErr = cmd.Parameters["@ErrMsg"].Value.ToString();
                // After a normal run, ErrId reflects the procedure's own value; after any
                // exception it is -1.
                cAssessment.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                cAssessment.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);

            }
            catch (Exception ex)
            {
                cAssessment.ErrMsg = ex.Message;
                cAssessment.ErrId = -1;

            }
            finally
            {
                if (con != null) con.Dispose();
                con = null;
                cmd = null;

            }

            return cAssessment;
        }

        /// <summary>
        /// Identifies the record by AssReposId alone; every other field of the argument is ignored.
        /// An ID that matches nothing raises no error here unless the procedure raises one, because
        /// no result is read.
        /// </summary>
        public AssessRepository AssessRepository_Delete(AssessRepository cAssessRepository)
        {
            try
            {

                ConfigureConnection("usp_AssessRepository_Delete", Constants.Conn);
                SetSqlParameterValue("AssReposID", cAssessRepository.AssReposId);
                Db.ExecuteNonQuery(DbCmd);
            }
            catch (Exception ex)
            {
                cAssessRepository.ErrMsg = ex.Message;
                cAssessRepository.ErrId = -1;

            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return cAssessRepository;
        }

        #region ApprovalLIst

        /// <summary>
        /// Returns one new AssessRepository per row of usp_PayerAssReposApprovals, filtered by
        /// userId and by the MinId, InstitutionCode and AssessmentType of the argument. The list is
        /// created before the query runs, so on failure the caller gets the rows read so far.
        /// Checking cAssessRepository.ErrId is the only way to tell an error from an empty result.
        /// </summary>
        public List<AssessRepository> AssessRepository_ListApproval(AssessRepository cAssessRepository, int userId)
        {
            List<AssessRepository> assessRepositoryCs = null;
            try
            {
                assessRepositoryCs = new List<AssessRepository>();
                ConfigureConnection("usp_PayerAssReposApprovals", Constants.Conn);
                SetSqlParameterValue("UserID", userId, true);
                SetSqlParameterValue("MinID", cAssessRepository.MinId, true);
                SetSqlParameterValue("InstitutionCode", cAssessRepository.InstitutionCode, true);
                SetSqlParameterValue("AssessmentType", cAssessRepository.AssessmentType, true);
                // The using block disposes the reader when it ends or when an exception leaves it,
                // before the catch runs.
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // A row whose values fail to convert is not added, because Add runs only
                        // after the whole initializer completes. Year is filled from a column
                        // named TaxYear here; no list method sets the entity's TaxYear property.
                        assessRepositoryCs.Add(new AssessRepository()
                        {
                            AssReposId = GetSqlParameterValue<int>("AssReposID"),
                            AssReposRefNo = GetSqlParameterValue<string>("AssReposRefNo"),
                            TaxYearId = GetSqlParameterValue<int>("TaxYearID"),
                            Year = GetSqlParameterValue<int>("TaxYear"),
                            Total = GetSqlParameterValue<decimal>("Total"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            CreatedById = GetSqlParameterValue<int>("CreatedByID"),
                            AgentId = GetSqlParameterValue<long>("AgentID")
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // The error goes on the filter object, not on the list, which is still returned.
                cAssessRepository.ErrMsg = ex.Message;
                cAssessRepository.ErrId = -1;

            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            // Not null when returned, since the list is assigned in the first statement of the
            // try.
            return assessRepositoryCs;
        }

        #endregion

        #region ApprovalLIst

        /// <summary>
        /// Filters by the MinId, InstitutionCode, ModuleId and AssessmentType of the argument and
        /// maps seven fields per row.
        /// </summary>
        public List<AssessRepository> AssessRepository_RenewalListApproval(AssessRepository cAssessRepository, int instucode)
        {
            List<AssessRepository> assessRepositoryCs = null;
            try
            {
                assessRepositoryCs = new List<AssessRepository>();
                ConfigureConnection("usp_PayerAssReposRenewalApproval", Constants.Conn);
                SetSqlParameterValue("MinID", cAssessRepository.MinId, true);
                SetSqlParameterValue("InstitutionCode", cAssessRepository.InstitutionCode, true);
                SetSqlParameterValue("ModuleID", cAssessRepository.ModuleId, true);
                SetSqlParameterValue("AssessmentType", cAssessRepository.AssessmentType, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // TaxYearId and CreatedById are not read in this list, so on each item
                        // they keep the value a new AssessRepository starts with.
                        assessRepositoryCs.Add(new AssessRepository()
                        {
                            AssReposId = GetSqlParameterValue<int>("AssReposID"),
                            AssReposRefNo = GetSqlParameterValue<string>("AssReposRefNo"),
                            Year = GetSqlParameterValue<int>("TaxYear"),
                            Total = GetSqlParameterValue<decimal>("Total"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            AgentId = GetSqlParameterValue<long>("AgentID")
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                cAssessRepository.ErrMsg = ex.Message;
                cAssessRepository.ErrId = -1;

            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return assessRepositoryCs;
        }

        #endregion

        #region AutomaticRenewalApprovalLIst

        /// <summary>
        /// AssessmentType comes from renewalType, not from the filter object, and agentUtin narrows
        /// the query further. The filter object supplies only MinId and InstitutionCode.
        /// </summary>
        public List<AssessRepository> AssessRepository_AutomaticRenewalListForApproval(AssessRepository cAssessRepository, int renewalType, string agentUtin)
        {
            List<AssessRepository> assessRepositoryCs = null;
            try
            {
                assessRepositoryCs = new List<AssessRepository>();
                ConfigureConnection("usp_PayerAssReposAutoRenewalApproval", Constants.Conn);
                SetSqlParameterValue("MinID", cAssessRepository.MinId, true);
                SetSqlParameterValue("InstitutionCode", cAssessRepository.InstitutionCode, true);
                SetSqlParameterValue("AssessmentType", renewalType, true);
                SetSqlParameterValue("AgentUtin", agentUtin, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // This list fills Createdby as well as CreatedById, the only method here
                        // that returns both.
                        assessRepositoryCs.Add(new AssessRepository()
                        {
                            AssReposId = GetSqlParameterValue<int>("AssReposID"),
                            AssReposRefNo = GetSqlParameterValue<string>("AssReposRefNo"),
                            TaxYearId = GetSqlParameterValue<int>("TaxYearID"),
                            Year = GetSqlParameterValue<int>("TaxYear"),
                            Total = GetSqlParameterValue<decimal>("Total"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            Createdby = GetSqlParameterValue<string>("Createdby"),
                            CreatedById = GetSqlParameterValue<int>("CreatedByID"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            AgentId = GetSqlParameterValue<long>("AgentID")
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the other list methods, the rows read before the failure stay in the
                // returned list.
                cAssessRepository.ErrMsg = ex.Message;
                cAssessRepository.ErrId = -1;

            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return assessRepositoryCs;
        }

        #endregion
        #region ApprovalLIst

        /// <summary>
        /// Queries usp_UnApprovedPayerAsstList with the filters of AssessRepository_ListApproval
        /// minus the user ID. Its rows map the same seven fields as
        /// AssessRepository_RenewalListApproval.
        /// </summary>
        public List<AssessRepository> AssessRepository_UnApprovalList(AssessRepository cAssessRepository)
        {
            List<AssessRepository> assessRepositoryCs = null;
            try
            {
                assessRepositoryCs = new List<AssessRepository>();
                ConfigureConnection("usp_UnApprovedPayerAsstList", Constants.Conn);
                SetSqlParameterValue("MinID", cAssessRepository.MinId, true);
                SetSqlParameterValue("InstitutionCode", cAssessRepository.InstitutionCode, true);
                SetSqlParameterValue("AssessmentType", cAssessRepository.AssessmentType, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        assessRepositoryCs.Add(new AssessRepository()
                        {
                            AssReposId = GetSqlParameterValue<int>("AssReposID"),
                            AssReposRefNo = GetSqlParameterValue<string>("AssReposRefNo"),
                            Year = GetSqlParameterValue<int>("TaxYear"),
                            Total = GetSqlParameterValue<decimal>("Total"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            AgentId = GetSqlParameterValue<long>("AgentID")
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // An empty list with ErrId unchanged means the query ran and returned no rows.
                cAssessRepository.ErrMsg = ex.Message;
                cAssessRepository.ErrId = -1;

            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return assessRepositoryCs;
        }

        #endregion

        #region ReversalApprovalListForMinistry

        /// <summary>
        /// Filters by userId and the argument's MinId, ModuleId, InstitutionCode and
        /// AssessmentType. Besides the usual fields, each item carries the reversal comment, the
        /// reversal type ID and name, AgentUtin and the row's MinId.
        /// </summary>
        public List<AssessRepository> AssessRepositoryList_ReversalApproval(AssessRepository cAssessRepository, int userId)
        {
            List<AssessRepository> assessRepositoryCs = null;
            try
            {
                assessRepositoryCs = new List<AssessRepository>();
                ConfigureConnection("usp_PayerAssReposReversalApproval", Constants.Conn);
                SetSqlParameterValue("UserID", userId, true);
                SetSqlParameterValue("MinID", cAssessRepository.MinId, true);
                SetSqlParameterValue("ModuleID", cAssessRepository.ModuleId, true);
                SetSqlParameterValue("InstitutionCode", cAssessRepository.InstitutionCode, true);
                SetSqlParameterValue("AssessmentType", cAssessRepository.AssessmentType, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // Year here comes from a column named Year, not TaxYear as in the approval
                        // lists, so renaming either column in a procedure breaks only the method
                        // that reads it.
                        assessRepositoryCs.Add(new AssessRepository()
                        {
                            AssReposId = GetSqlParameterValue<int>("AssReposID"),
                            ReversalComment = GetSqlParameterValue<string>("ReversalComment"),
                            AssReposRefNo = GetSqlParameterValue<string>("AssReposRefNo"),
                            Year = GetSqlParameterValue<int>("Year"),
                            ReversalTypeId = GetSqlParameterValue<long>("ReversalTypeId"),
                            ReversalType = GetSqlParameterValue<string>("ReversalType"),
                            Total = GetSqlParameterValue<decimal>("Total"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            AgentUtin = GetSqlParameterValue<string>("AgentUTIN"),
                            MinId = GetSqlParameterValue<int>("MinID"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            AgentId = GetSqlParameterValue<long>("AgentID")

                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // The rows read before the failure are still returned; cAssessRepository.ErrId
                // distinguishes this from a short result.
                cAssessRepository.ErrMsg = ex.Message;
                cAssessRepository.ErrId = -1;

            }
            finally
            {
                Db = null;
                DbCmd = null;
            }

            return assessRepositoryCs;
        }

        #endregion

        #region ReversalApprovalListHarm

        /// <summary>
        /// Filtered only by InstitutionCode; the argument's MinId, ModuleId and AssessmentType are
        /// not sent, so they do not narrow the rows. Each row brings back its own MinId and
        /// MinName, which is how a caller can group the results.
        /// </summary>
        public List<AssessRepository> AssessRepositoryList_ReversalHarmApproval(AssessRepository cAssessRepository)
        {
            List<AssessRepository> assessRepositoryCs = null;
            try
            {
                assessRepositoryCs = new List<AssessRepository>();
                ConfigureConnection("usp_PayerAssReposReversalApprovalForGeneral", Constants.Conn);
                SetSqlParameterValue("InstitutionCode", cAssessRepository.InstitutionCode, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                { 
                    while (Reader.Read())
                    {
                        // This is the widest row mapping in the class, with fifteen properties.
                        // HarmRequest and MinistryCode are read by no other method.
                        assessRepositoryCs.Add(new AssessRepository()
                        {
                            AssReposId = GetSqlParameterValue<int>("AssReposID"),
                            AssReposRefNo = GetSqlParameterValue<string>("AssReposRefNo"),
                            HarmRequest = GetSqlParameterValue<string>("HarmRequest"),
                            MinistryCode = GetSqlParameterValue<string>("MinistryCode"),
                            ReversalComment = GetSqlParameterValue<string>("ReversalComment"),
                            Year = GetSqlParameterValue<int>("Year"),
                            Total = GetSqlParameterValue<decimal>("Total"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            AgentUtin = GetSqlParameterValue<string>("AgentUTIN"),
                            MinId = GetSqlParameterValue<int>("MinID"),
                            MinName = GetSqlParameterValue<string>("MinName"),
                            IsApproved = GetSqlParameterValue<bool>("IsApproved"),
                            AgentId = GetSqlParameterValue<long>("AgentID"),
                            ReversalTypeId = GetSqlParameterValue<long>("ReversalTypeId"),
                            ReversalType = GetSqlParameterValue<string>("ReversalType")

                        });
                    }
                }
            }
            catch (Exception ex)
            {
                // As in every list method, ErrId -1 on the argument is the only way to tell a
                // failed query from an empty result.
                cAssessRepository.ErrMsg = ex.Message;
                cAssessRepository.ErrId = -1;

            }
            finally
            {
                // Runs on every exit, so the next method starts from ConfigureConnection with
                // these members cleared.
                Db = null;
                DbCmd = null;
            }

            return assessRepositoryCs;
        }

        #endregion


    }
}
