/*
 * Inserts, updates, deletes and lists institution rows through stored procedures, using the
 * inherited ConfigureConnection, SetSqlParameterValue and Db/DbCmd helpers. Each method returns
 * from inside try, and finally still clears Db and DbCmd afterwards. Any exception is swallowed
 * and turned into a null result, with no error text recorded anywhere, so null is the only failure
 * signal.
 */
using Zaldetor.Core.Entity;
using System;
using System.Collections.Generic;

namespace Zaldetor.DataAccess.Entity
{
    public class DaInstitution : DaBaseClass
    {
        public Institution Institution_InsertOrUpdate(Institution cInstitution)
        {
            try
            {
                ConfigureConnection("usp_Institution_InsertOrUpdate", Utils.Constants.Conn);

                SetSqlParameterValue("InstitutionCode", cInstitution.InstitutionCode);
                SetSqlParameterValue("StateName", cInstitution.StateName);
                SetSqlParameterValue("StateID", cInstitution.StateId);
                SetSqlParameterValue("DateEntered", cInstitution.DateEntered);
                SetSqlParameterValue("IsDeleted", cInstitution.IsDeleted);

                Db.ExecuteNonQuery(DbCmd);

                // Reached only after ExecuteNonQuery completes, and the entity is not modified by
                // the call.
                return cInstitution;
            }
            catch (Exception)
            {
                // The exception is discarded entirely, and unlike the other classes here, ErrMsg
                // and ErrId on the argument are left untouched.
                return null;
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
        }

        public Institution Institution_Delete(Institution cInstitution)
        {
            try
            {
                ConfigureConnection("usp_Institution_Delete", Utils.Constants.Conn);

                SetSqlParameterValue("InstitutionCode", cInstitution.InstitutionCode);

                Db.ExecuteNonQuery(DbCmd);

                return cInstitution;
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

        public List<Institution> Institution_List(Institution cInstitution)
        {
            List<Institution> list = null;
            try
            {
                list = new List<Institution>();
                ConfigureConnection("usp_Institution_List", Utils.Constants.Conn);

                // InstitutionCode is the only value sent to usp_Institution_List.
                SetSqlParameterValue("InstitutionCode", cInstitution.InstitutionCode, true);

                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        list.Add(new Institution
                        {
                            InstitutionCode = GetSqlParameterValue<int>("InstitutionCode"),
                            StateName = GetSqlParameterValue<string>("StateName"),
                            StateId = GetSqlParameterValue<string>("StateID"),
                            DateEntered = GetSqlParameterValue<DateTime>("DateEntered"),
                            IsDeleted = GetSqlParameterValue<bool>("IsDeleted")
                        });
                    }
                }

                // Reached only after the reader is fully consumed and disposed; an empty result
                // gives an empty list, while any failure gives null.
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
