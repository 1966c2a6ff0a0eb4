/*
 * Writes mapped-payer records through two ADO.NET paths and deletes or lists them through the
 * inherited DaBaseClass helpers. MappedPayer_InsertOrUpdate and AddendumMappedPayer_InsertOrUpdate
 * send the same thirteen inputs to different procedures and open their own SqlConnection. Both
 * copy the @ErrID and @ErrMsg outputs back onto the entity. MappedPayer_Delete and
 * MappedPayer_List use ConfigureConnection, SetSqlParameterValue and the shared Db, DbCmd and
 * Reader fields, which finally clears. Every method returns null on failure; the two insert
 * methods also record the exception message and ErrId -1 on the argument, while delete and list
 * keep no error detail.
 */
using Zaldetor.Core.Entity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Zaldetor.DataAccess.Utils;

namespace Zaldetor.DataAccess.Entity
{
    public class DaMappedpayer : DaBaseClass
    {
        /// <summary>
        /// Runs usp_MappedPayer_Insert with the payer's fields and returns the argument with ErrId
        /// and ErrMsg taken from the procedure's outputs.
        /// </summary>
        public Mappedpayer MappedPayer_InsertOrUpdate(Mappedpayer cMappedpayer)
        {
            // Both are declared before try so finally can dispose whichever was created, even if
            // an exception occurs between creating them.
            SqlConnection SqlConec = null;
            SqlCommand cmd = null;
            try
            {

                // The connection is opened here and disposed in the finally block.
                SqlConec = new SqlConnection(Constants.Conn);

                // Create the command and set its properties
                cmd = new SqlCommand("usp_MappedPayer_Insert", SqlConec)
                {
                    CommandType = CommandType.StoredProcedure
                };

                // Add Parameters to the Command
                cmd.Parameters.Add("@AgentID", SqlDbType.VarChar, 50).Value = cMappedpayer.AgentId;
                // SqlClient truncates inputs longer than their Size, so for example an address
                // over 200 characters is cut to 200; for the BigInt parameters the Size argument
                // has no effect.
                cmd.Parameters.Add("@AgentName", SqlDbType.VarChar, 100).Value = cMappedpayer.AgentName;
                cmd.Parameters.Add("@AgentUtin", SqlDbType.VarChar, 50).Value = cMappedpayer.AgentUtin;
                cmd.Parameters.Add("@LgaID", SqlDbType.BigInt, 100).Value = cMappedpayer.LgaId;
                cmd.Parameters.Add("@Email", SqlDbType.VarChar, 50).Value = cMappedpayer.Email;
                // The entity's Telephone and Address feed @PhoneNO and @PresentAddress, so
                // property and parameter names differ here.
                cmd.Parameters.Add("@PhoneNO", SqlDbType.VarChar, 50).Value = cMappedpayer.Telephone;
                cmd.Parameters.Add("@PresentAddress", SqlDbType.VarChar, 200).Value = cMappedpayer.Address;
                cmd.Parameters.Add("@InstitutionCode", SqlDbType.VarChar, 50).Value = cMappedpayer.InstitutionCode;
                cmd.Parameters.Add("@MinID", SqlDbType.VarChar, 50).Value = cMappedpayer.MinId;
                cmd.Parameters.Add("@Coybustypecode", SqlDbType.VarChar, 50).Value = cMappedpayer.Coybustypecode;
                cmd.Parameters.Add("@BusinessTypeId", SqlDbType.BigInt, 50).Value = cMappedpayer.BusinessTypeId;
                cmd.Parameters.Add("@Mappedby", SqlDbType.VarChar, 50).Value = cMappedpayer.Mappedby;
                cmd.Parameters.Add("@MappedbyID", SqlDbType.VarChar, 50).Value = cMappedpayer.MappedbyId;             

                // Output VarChar parameters need a nonzero Size or execution throws, and @ErrMsg
                // can carry up to 1000 characters back.
                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                SetOutParameterValues(cMappedpayer);

                // Execute the Command
                if (SqlConec.State == ConnectionState.Closed)
                    SqlConec.Open();
                // ExecuteScalar returns the first column of the first row, or null when the
                // procedure yields no rows, which Convert.ToInt32 turns into 0; a non-numeric
                // value throws and sends control to catch. Output parameters become readable only
                // after this call has closed its reader.
                Console.WriteLine(Convert.ToInt32(cmd.ExecuteScalar()));
                // A DBNull @ErrID, left when the procedure never assigns it, makes Convert.ToInt32
                // throw, so the method returns null with ErrId -1.
                cMappedpayer.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                int errorId= cMappedpayer.ErrId;
                string GenerateErrorMessage = GenerateErrorMessageByErrorId(errorId);
                cMappedpayer.ErrMsg =GenerateErrorMessage;
                cMappedpayer.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);
            }
            catch (Exception ex)
            {
                cMappedpayer.ErrMsg = ex.Message;
                cMappedpayer.ErrId = -1;
                return null;
            }
            finally
            {
                // Disposing the command and then the connection releases both even when the method
                // leaves through the return in catch.
                if (cmd != null)
                    cmd.Dispose();
                if (SqlConec != null)
                    SqlConec.Dispose();
                Db = null;
                DbCmd = null;
            }
            return cMappedpayer;
        }

        /// <summary>
        /// Same inputs and outputs as MappedPayer_InsertOrUpdate, sent to usp_AddendumPayer_Insert,
        /// with ErrMsg taken directly from the procedure output.
        /// </summary>
        public Mappedpayer AddendumMappedPayer_InsertOrUpdate(Mappedpayer cMappedpayer)
        {
            // Only the connection is tracked for finally, since the command is local to try.
            SqlConnection SqlConec = null;
            try
            {

                // The connection opened below is disposed in the finally block.
                SqlConec = new SqlConnection(Constants.Conn);

                // Create the command and set its properties
                SqlCommand cmd = new SqlCommand("usp_AddendumPayer_Insert", SqlConec)
                {
                    CommandType = CommandType.StoredProcedure
                };

                // Add Parameters to the Command
                cmd.Parameters.Add("@AgentID", SqlDbType.VarChar, 50).Value = cMappedpayer.AgentId;
                cmd.Parameters.Add("@AgentName", SqlDbType.VarChar, 100).Value = cMappedpayer.AgentName;
                cmd.Parameters.Add("@AgentUtin", SqlDbType.VarChar, 50).Value = cMappedpayer.AgentUtin;
                cmd.Parameters.Add("@LgaID", SqlDbType.BigInt, 100).Value = cMappedpayer.LgaId;
                cmd.Parameters.Add("@Email", SqlDbType.VarChar, 50).Value = cMappedpayer.Email;
                cmd.Parameters.Add("@PhoneNO", SqlDbType.VarChar, 50).Value = cMappedpayer.Telephone;
                cmd.Parameters.Add("@PresentAddress", SqlDbType.VarChar, 200).Value = cMappedpayer.Address;
                cmd.Parameters.Add("@InstitutionCode", SqlDbType.VarChar, 50).Value = cMappedpayer.InstitutionCode;
                cmd.Parameters.Add("@MinID", SqlDbType.VarChar, 50).Value = cMappedpayer.MinId;
                cmd.Parameters.Add("@Coybustypecode", SqlDbType.VarChar, 50).Value = cMappedpayer.Coybustypecode;
                cmd.Parameters.Add("@BusinessTypeId", SqlDbType.BigInt, 50).Value = cMappedpayer.BusinessTypeId;
                cmd.Parameters.Add("@Mappedby", SqlDbType.VarChar, 50).Value = cMappedpayer.Mappedby;
                cmd.Parameters.Add("@MappedbyID", SqlDbType.VarChar, 50).Value = cMappedpayer.MappedbyId;

                cmd.Parameters.Add("@ErrMsg", SqlDbType.VarChar, 1000);
                cmd.Parameters["@ErrMsg"].Direction = ParameterDirection.Output;

                cmd.Parameters.Add("@ErrID", SqlDbType.VarChar, 50);
                cmd.Parameters["@ErrID"].Direction = ParameterDirection.Output;
                SetOutParameterValues(cMappedpayer);

                // Execute the Command
                if (SqlConec.State == ConnectionState.Closed)
                    SqlConec.Open();
                // Prints the scalar result: a null result prints 0, and a non-numeric one throws
                // into catch before the outputs are read.
                Console.WriteLine(Convert.ToInt32(cmd.ExecuteScalar()));
                cMappedpayer.ErrId = Convert.ToInt32(cmd.Parameters["@ErrID"].Value);
                cMappedpayer.ErrMsg = Convert.ToString(cmd.Parameters["@ErrMsg"].Value);
            }
            catch (Exception ex)
            {
                cMappedpayer.ErrMsg = ex.Message;
                cMappedpayer.ErrId = -1;
                return null;
            }
            finally
            {
                // Disposing the connection closes it whether the method returned normally or
                // through catch.
                if (SqlConec != null)
                    SqlConec.Dispose();
                Db = null;
                DbCmd = null;
            }
            return cMappedpayer;
        }

        public Mappedpayer MappedPayer_Delete(Mappedpayer cMappedpayer)
        {
            try
            {
                ConfigureConnection("usp_MappedPayer_Delete", Constants.Conn);

                // MappedPayaId alone identifies the row to delete.
                SetSqlParameterValue("MappedPayaID", cMappedpayer.MappedPayaId);

                Db.ExecuteNonQuery(DbCmd);

                return cMappedpayer;
            }
            catch (Exception)
            {
                // No error detail is recorded, so null is the caller's only sign of failure.
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
        }

        public List<Mappedpayer> MappedPayer_List(Mappedpayer cMappedpayer)
        {
            List<Mappedpayer> list = null;
            try
            {
                list = new List<Mappedpayer>();
                ConfigureConnection("usp_MappedPayer_List", Constants.Conn);

                // MappedPayaId is the only value sent to filter usp_MappedPayer_List.
                SetSqlParameterValue("MappedPayaID", cMappedpayer.MappedPayaId, true);

                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // Nine properties are filled per row, and fields such as AgentUtin, Email,
                        // LgaId and BusinessTypeId stay at their defaults in listed items.
                        list.Add(new Mappedpayer
                        {
                            MappedPayaId = GetSqlParameterValue<int>("MappedPayaID"),
                            AgentId = GetSqlParameterValue<int>("AgentID"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),                               
                            InstitutionCode = GetSqlParameterValue<int>("InstitutionCode"),
                            MinId = GetSqlParameterValue<int>("MinID"),
                            MappedDate = GetSqlParameterValue<DateTime>("MappedDate"),
                            Mappedby = GetSqlParameterValue<string>("Mappedby"),
                            MappedbyId = GetSqlParameterValue<int>("MappedbyID"),
                            IsDeleted = GetSqlParameterValue<bool>("IsDeleted") 
                        });
                    }
                }

                // An empty result set gives an empty list, while any exception gives null and
                // drops the rows read so far.
                return list;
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
    }
}
