/*
 * Persists and reads harmonized records through stored procedures. Insert-or-update, delete and
 * list use the inherited ConfigureConnection, SetSqlParameterValue and Db/DbCmd helpers.
 * Harmonized_Insert instead builds its own SqlConnection and SqlCommand, so it can read the @ErrID
 * and @ErrMsg output parameters back into the entity. Every method catches all exceptions, copies
 * the message into the argument's ErrMsg with ErrId -1 and returns null, so a caller needs its own
 * reference to the argument to learn why.
 */
using Zaldetor.Core.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Zaldetor.DataAccess.Utils;

namespace Zaldetor.DataAccess.Entity
{
    public class DaHarmonizedGen : DaBaseClass
    {
        /// <summary>
        /// Ten fields are sent by name, and on success the argument is returned as passed, with
        /// nothing read back from the procedure.
        /// </summary>
        public HarmonizedGen Harmonized_InsertOrUpdate(HarmonizedGen cHarmonizedGen)
        {
            try
            {
                ConfigureConnection("usp_Harmonized_InsertOrUpdate", Constants.Conn);

                SetSqlParameterValue("HarmID", cHarmonizedGen.HarmId);
                SetSqlParameterValue("HAssRefNo", cHarmonizedGen.HAssRefNo);
                SetSqlParameterValue("TaxYearID", cHarmonizedGen.TaxYearId);
                SetSqlParameterValue("TaxYear", cHarmonizedGen.TaxYear);
                SetSqlParameterValue("AgentID", cHarmonizedGen.AgentId);
                SetSqlParameterValue("AgentName", cHarmonizedGen.AgentName);
                SetSqlParameterValue("Createdby", cHarmonizedGen.Createdby);
                SetSqlParameterValue("CreatedbyID", cHarmonizedGen.CreatedbyId);
                SetSqlParameterValue("DateCreated", cHarmonizedGen.DateCreated);
                SetSqlParameterValue("IsDeleted", cHarmonizedGen.IsDeleted);

                Db.ExecuteNonQuery(DbCmd);
               
            }
            catch (Exception ex)
            {
                cHarmonizedGen.ErrMsg = ex.Message;
                cHarmonizedGen.ErrId = -1;
                // Returning here still runs finally, and the caller's argument is the only place
                // the error text survives.
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cHarmonizedGen;
        }

        public HarmonizedGen Harmonized_Insert(HarmonizedGen cHarmonizedGen)
        {
            // Declared outside try so finally can dispose whichever one was created, even when
            // construction or execution throws partway.
            SqlConnection SqlConec = null;
            SqlCommand cmd = null;
            try
            {
                
                // This connection and command are disposed in finally, since clearing Db and DbCmd
                // there does not close them.
                SqlConec = new SqlConnection(Constants.Conn);

                // Create the command and set its properties
                cmd = new SqlCommand("usp_HarmonizedDetails_Insert", SqlConec)
                {
                    CommandType = CommandType.StoredProcedure
                };

                // Add Parameters to the Command
                cmd.Parameters.Add("@AssTaxYearID", SqlDbType.VarChar, 50).Value = cHarmonizedGen.TaxYearId;
                // Every input is sent as VarChar(50), numeric Ids included, which are converted to
                // text; SqlClient truncates longer values to the 50-character Size.
                cmd.Parameters.Add("@AssTaxYear", SqlDbType.VarChar, 50).Value = cHarmonizedGen.TaxYear;
                cmd.Parameters.Add("@AssAgentID", SqlDbType.VarChar, 50).Value = cHarmonizedGen.AgentId;
                cmd.Parameters.Add("@AssAgentName", SqlDbType.VarChar, 50).Value = cHarmonizedGen.AgentName;
                cmd.Parameters.Add("@AssCreatedby", SqlDbType.VarChar, 50).Value = cHarmonizedGen.Createdby;
                cmd.Parameters.Add("@AssCreatedbyID", SqlDbType.VarChar, 50).Value = cHarmonizedGen.CreatedbyId;
                cmd.Parameters.Add("@AssInstitutionCode", SqlDbType.VarChar, 50).Value = cHarmonizedGen.InstitutionCode;
                cmd.Parameters.Add("@AssInstitutionName", SqlDbType.VarChar, 50).Value = cHarmonizedGen.InstitutionName;

                // Variable-length output parameters need a nonzero Size or execution throws, and
                // @ErrMsg is given room for up to 1000 characters.
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                SetOutParameterValues(cHarmonizedGen);

                // Execute the Command
                if (SqlConec.State == ConnectionState.Closed)
                    SqlConec.Open();
                // Writes the affected-row count to the console; it is -1 when the procedure runs
                // with SET NOCOUNT ON.
                Console.WriteLine(cmd.ExecuteNonQuery());

                // Output values are filled only once execution finishes, so they are read after
                // it. A DBNull or non-numeric @ErrID makes Convert.ToInt32 throw, which lands in
                // catch and returns null.
                cHarmonizedGen.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                cHarmonizedGen.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);                          
            }
            catch (Exception ex)
            {
                cHarmonizedGen.ErrMsg = ex.Message;
                cHarmonizedGen.ErrId = -1;
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
                if (cmd != null)
                    cmd.Dispose();
                if (SqlConec != null)
                    SqlConec.Dispose();
            }
            return cHarmonizedGen;
        }

        /// <summary>
        /// Only HarmId is sent, and the argument's other fields play no part in the delete.
        /// </summary>
        public HarmonizedGen Harmonized_Delete(HarmonizedGen cHarmonizedGen)
        {
            try
            {
                ConfigureConnection("usp_Harmonized_Delete", Constants.Conn);

                SetSqlParameterValue("HarmID", cHarmonizedGen.HarmId);

                Db.ExecuteNonQuery(DbCmd);

            }
            catch (Exception ex)
            {
                cHarmonizedGen.ErrMsg = ex.Message;
                cHarmonizedGen.ErrId = -1;
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cHarmonizedGen;
        }

        public List<HarmonizedGen> Harmonized_List(HarmonizedGen cHarmonizedGen)
        {
            List<HarmonizedGen> list = null;
            try
            {
                list = new List<HarmonizedGen>();
                ConfigureConnection("usp_Harmonized_List", Constants.Conn);

                SetSqlParameterValue("HarmID", cHarmonizedGen.HarmId, true);

                // Reader is an inherited field, and the using block disposes it when the loop ends
                // or throws, before finally clears Db and DbCmd.
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // One entity is built for each row while Reader is positioned on it, and
                        // ErrMsg and ErrId on the new items are left at their defaults.
                        list.Add(new HarmonizedGen
                        {
                            HarmId = GetSqlParameterValue<int>("HarmID"),
                            HAssRefNo = GetSqlParameterValue<string>("HAssRefNo"),
                            TaxYearId = GetSqlParameterValue<int>("TaxYearID"),
                            TaxYear = GetSqlParameterValue<string>("TaxYear"),
                            AgentId = GetSqlParameterValue<int>("AgentID"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            Createdby = GetSqlParameterValue<string>("Createdby"),
                            CreatedbyId = GetSqlParameterValue<int>("CreatedbyID"),
                            DateCreated = GetSqlParameterValue<DateTime>("DateCreated"),
                            IsDeleted = GetSqlParameterValue<bool>("IsDeleted")
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                cHarmonizedGen.ErrMsg = ex.Message;
                cHarmonizedGen.ErrId = -1;
                // Unlike Frequency_List, a failure here drops any rows already read and returns
                // null.
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return list;
        }
    }
}
