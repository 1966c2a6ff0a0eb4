/*
 * Runs the Frequency stored procedures for insert-or-update, delete and listing through the
 * connection helpers inherited from DaBaseClass. Each method calls ConfigureConnection first,
 * binds values with SetSqlParameterValue, executes through Db and DbCmd, and clears both fields in
 * finally, so every call has to configure them again. Exceptions never leave these methods: the
 * message goes into the argument's ErrMsg and its ErrId is set to -1.
 */
using Zaldetor.Core.Entity;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Zaldetor.DataAccess.Utils;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// Per-call state lives in the inherited Db, DbCmd and Reader fields, so one instance must not
    /// run two calls at once.
    /// </summary>
    public class DaFrequency : DaBaseClass
    {
        public Frequency Frequency_InsertOrUpdate(Frequency cFrequency)
        {
            try
            {
                ConfigureConnection("usp_Frequency_InsertOrUpdate", Constants.Conn);

                SetSqlParameterValue("FrequencyID", cFrequency.FrequencyId);
                SetSqlParameterValue("FrequencyName", cFrequency.FrequencyName);

                // On success the argument comes back as it was passed, since nothing returned by
                // the procedure is copied into it.
                Db.ExecuteNonQuery(DbCmd);

            }
            catch (Exception ex)
            {
                cFrequency.ErrMsg = ex.Message;
                cFrequency.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cFrequency;
        }

        public Frequency Frequency_Delete(Frequency cFrequency)
        {
            try
            {
                ConfigureConnection("usp_Frequency_Delete", Constants.Conn);

                SetSqlParameterValue("FrequencyID", cFrequency.FrequencyId);

                Db.ExecuteNonQuery(DbCmd);

            }
            catch (Exception ex)
            {
                cFrequency.ErrMsg = ex.Message;
                cFrequency.ErrId = -1;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return cFrequency;
        }

        public List<Frequency> Frequency_List(Frequency cFrequency)
        {
            List<Frequency> list = null;
            try
            {
                // The list exists before any database work, so if the reader fails partway the
                // method returns the rows read so far, possibly none, and the error shows only on
                // cFrequency.
                list = new List<Frequency>();
                ConfigureConnection("usp_Frequency_List", Constants.Conn);

                SetSqlParameterValue("FrequencyID", cFrequency.FrequencyId, true);

                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        list.Add(new Frequency
                        {
                            FrequencyId = GetSqlParameterValue<int>("FrequencyID"),
                            FrequencyName = GetSqlParameterValue<string>("FrequencyName"),
                            FrequencyInterpretation = GetSqlParameterValue<string>("FrequencyInterpretation")
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                cFrequency.ErrMsg = ex.Message;
                cFrequency.ErrId = -1;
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
