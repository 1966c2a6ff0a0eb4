/*
 * Payer (agent) records are stored and listed here, each public method wrapping one stored
 * procedure on Constants.Conn through the DaBaseClass members. The order is fixed:
 * ConfigureConnection prepares Db and DbCmd, SetSqlParameterValue adds inputs, the command runs,
 * and for lists each Reader row becomes a new Payer holding only the columns that procedure maps.
 * Every method clears Db and DbCmd in finally and returns null when an exception is thrown,
 * sometimes after printing the message to the console. An empty list instead means no rows
 * matched.
 */
using System;
using System.Collections.Generic;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Zaldetor.DataAccess.Entity
{
   /// <summary>
   /// Shares the inherited Db, DbCmd and Reader with every other method on the instance. Each
   /// method reassigns them, and its finally resets Db and DbCmd to null.
   /// </summary>
   public class DaPayer:DaBaseClass
    {
        /// <summary>
        /// Sends seven payer fields to usp_Payer_InsertOrUpdate and returns the unchanged input
        /// object on success. On failure it returns null, and the exception is dropped with no
        /// message, so the caller gets no reason.
        /// </summary>
        public Payer Payer_InsertOrUpdate(Payer cPayer)
        {
            try
            {
                // Must come before the parameter calls, since the previous call's finally left
                // DbCmd null and ExecuteNonQuery below runs the command this prepares.
                ConfigureConnection("usp_Payer_InsertOrUpdate", Constants.Conn);
                SetSqlParameterValue("AgentID", cPayer.AgentId);
                SetSqlParameterValue("AgentUTIN", cPayer.AgentUtin);
                SetSqlParameterValue("AgentName", cPayer.AgentName);
                SetSqlParameterValue("InstitutionCode", cPayer.InstitutionCode);
                SetSqlParameterValue("InstitutionName", cPayer.InstitutionName);
                SetSqlParameterValue("IsDeleted", cPayer.IsDeleted);
                SetSqlParameterValue("DateCreated", cPayer.DateCreated);
                Db.ExecuteNonQuery(DbCmd);
                return cPayer;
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
        /// Deletes by AgentID alone and returns the input object as it is on success.
        /// </summary>
        public Payer Payer_Delete(Payer cPayer)
        {
            try
            {
                ConfigureConnection("usp_Payer_Delete", Constants.Conn);
                SetSqlParameterValue("AgentID", cPayer.AgentId);
                Db.ExecuteNonQuery(DbCmd);
                return cPayer;
            }
            catch (Exception ex)
            {
                // The console line is the only trace of the failure; the caller receives null.
                Console.WriteLine(ex.Message);
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }

        /// <summary>
        /// Lists payers filtered by cPayer.AgentId through usp_Payer_List, filling seven fields per
        /// row. These include IsDeleted and DateCreated, which the other list methods leave unset.
        /// </summary>
        public List<Payer> Payer_List(Payer cPayer)
        {
            try
            {
                List<Payer> lstPayer=new List<Payer>();
                ConfigureConnection("usp_Payer_List", Constants.Conn);
                SetSqlParameterValue("AgentID", cPayer.AgentId, true);
                // Reader is disposed when this block ends, so every row is read here before the
                // list is returned.
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        lstPayer.Add(new Payer()
                        {
                                AgentId = GetSqlParameterValue<int>("AgentID"),
                                AgentUtin =GetSqlParameterValue<string>("AgentUTIN"),
                                AgentName = GetSqlParameterValue<string>("AgentName"),
                                InstitutionCode = GetSqlParameterValue<int>("InstitutionCode"),
                                InstitutionName = GetSqlParameterValue<string>("InstitutionName"),
                                IsDeleted = GetSqlParameterValue<bool>("IsDeleted"),
                                DateCreated =GetSqlParameterValue<DateTime>("DateCreated")
                        });
                       
                    }
                }
                return lstPayer;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }
        /// <summary>
        /// Calls the same usp_Payer_List as Payer_List but sends InstitutionCode and MinID instead
        /// of AgentID. It maps a wider column set: MappedPayaID, Mappedby, MappedDate, MinName and
        /// Salutation. Any change to that procedure has to keep both result shapes readable.
        /// </summary>
        public List<Payer> Payer_ListByInstitution(Payer cPayer)
        {
            try
            {
                List<Payer> lstPayer = new List<Payer>();
                ConfigureConnection("usp_Payer_List", Constants.Conn);
                SetSqlParameterValue("InstitutionCode", cPayer.InstitutionCode, true);
                SetSqlParameterValue("MinID", cPayer.MinId, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        lstPayer.Add(new Payer()
                        {
                            AgentId = GetSqlParameterValue<long>("AgentID"),
                            MappedPayaID = GetSqlParameterValue<long>("MappedPayaID"),
                            Mappedby = GetSqlParameterValue<string>("Mappedby"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            MinName = GetSqlParameterValue<string>("MinName"),
                            InstitutionCode = GetSqlParameterValue<int>("InstitutionCode"),
                            MinId = GetSqlParameterValue<int>("MinID"),
                            AgentUtin = GetSqlParameterValue<string>("AgentUTIN"),
                            MappedDate = GetSqlParameterValue<DateTime>("MappedDate"),
                            Salutation = GetSqlParameterValue<string>("Salutation")
                        });

                    }
                }
                return lstPayer;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }

        /// <summary>
        /// Takes the same parameters as Payer_ListByInstitution but reads from
        /// uspAddendumPayerList. The row mapping matches, except that MappedPayaID and MinName are
        /// not read and stay at their defaults.
        /// </summary>
        public List<Payer> AddendumPayer_ListByInstitution(Payer cPayer)
        {
            try
            {
                List<Payer> lstPayer = new List<Payer>();
                ConfigureConnection("uspAddendumPayerList", Constants.Conn);
                SetSqlParameterValue("InstitutionCode", cPayer.InstitutionCode, true);
                SetSqlParameterValue("MinID", cPayer.MinId, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        lstPayer.Add(new Payer()
                        {
                            AgentId = GetSqlParameterValue<long>("AgentID"),
                            Mappedby = GetSqlParameterValue<string>("Mappedby"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                             InstitutionCode = GetSqlParameterValue<int>("InstitutionCode"),
                            MinId = GetSqlParameterValue<int>("MinID"),
                            AgentUtin = GetSqlParameterValue<string>("AgentUTIN"),
                            MappedDate = GetSqlParameterValue<DateTime>("MappedDate"),
                            Salutation = GetSqlParameterValue<string>("Salutation")
                        });

                    }
                }
                return lstPayer;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }

        /// <summary>
        /// Lists payers for an institution and ministry from usp_BindPayer_ForSetUp. Only AgentId,
        /// AgentName and AgentUtin are set on each Payer; every other field keeps its default.
        /// </summary>
        public List<Payer> Payer_ListByInstitForSetUp(Payer cPayer)
        {
            try
            {
                List<Payer> lstPayer = new List<Payer>();
                ConfigureConnection("usp_BindPayer_ForSetUp", Constants.Conn);
                SetSqlParameterValue("InstitutionCode", cPayer.InstitutionCode, true);
                SetSqlParameterValue("MinID", cPayer.MinId, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        lstPayer.Add(new Payer()
                        {
                            AgentId = GetSqlParameterValue<long>("AgentID"),                          
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                           AgentUtin = GetSqlParameterValue<string>("AgentUTIN")
                        });

                    }
                }
                return lstPayer;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }

        /// <summary>
        /// Uses the same two filters and three-field mapping as Payer_ListByInstitForSetUp, but the
        /// rows come from uspBindPayerForReAssessment.
        /// </summary>
        public List<Payer> ReAssessPayerListByInstitution(Payer cPayer)
        {
            try
            {
                List<Payer> lstPayer = new List<Payer>();
                ConfigureConnection("uspBindPayerForReAssessment", Constants.Conn);
                SetSqlParameterValue("InstitutionCode", cPayer.InstitutionCode, true);
                SetSqlParameterValue("MinID", cPayer.MinId, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        lstPayer.Add(new Payer()
                        {
                            AgentId = GetSqlParameterValue<long>("AgentID"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            AgentUtin = GetSqlParameterValue<string>("AgentUTIN")
                        });

                    }
                }
                return lstPayer;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }

        /// <summary>
        /// Adds a third filter, cPayer.AgentUtin, sent as AgentUtin, to the institution and
        /// ministry filters of the other setup list. Rows carry the same three fields.
        /// </summary>
        public List<Payer> Payer_ListByInstitForSetUpOnly(Payer cPayer)
        {
            try
            {
                List<Payer> lstPayer = new List<Payer>();
                ConfigureConnection("usp_BindPayerForSetUpOnly", Constants.Conn);
                SetSqlParameterValue("InstitutionCode", cPayer.InstitutionCode, true);
                SetSqlParameterValue("MinID", cPayer.MinId, true);
                SetSqlParameterValue("AgentUtin", cPayer.AgentUtin, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        lstPayer.Add(new Payer()
                        {
                            AgentId = GetSqlParameterValue<long>("AgentID"),
                            AgentName = GetSqlParameterValue<string>("AgentName"),
                            AgentUtin = GetSqlParameterValue<string>("AgentUTIN")
                        });

                    }
                }
                return lstPayer;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                Db = null;
                DbCmd = null;
            }
            return null;
        }

        /// <summary>
        /// Filters by ministry and by cPayer.AssYear, which is sent under the parameter name
        /// TaxYear. Any exception is discarded without a console message and the result is null.
        /// </summary>
        public List<Payer> Payer_ListByInstsApproved(Payer cPayer)
        {
            try
            {
                List<Payer> lstPayer = new List<Payer>();
                ConfigureConnection("usp_BindPayerListForFreshAssessment", Constants.Conn);
                SetSqlParameterValue("MinID", cPayer.MinId, true);
                SetSqlParameterValue("TaxYear", cPayer.AssYear, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        lstPayer.Add(new Payer()
                        {
                            AgentId = GetSqlParameterValue<long>("AgentID"),
                            AgentUtin = GetSqlParameterValue<string>("AgentUTIN"),
                            AgentName = GetSqlParameterValue<string>("AgentName")
                        });

                    }
                }
                return lstPayer;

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
        /// Only MinID is sent. The procedure usp_BindPayerListByRevPayerSetup differs from the one
        /// behind Payer_ListByInstsApprovedForDisable, which also filters by MinID alone.
        /// </summary>
        public List<Payer> Payer_ListAll_ApprovedPayer(Payer cPayer)
        {
            try
            {
                List<Payer> lstPayer = new List<Payer>();
                ConfigureConnection("usp_BindPayerListByRevPayerSetup", Constants.Conn);
                
                SetSqlParameterValue("MinID", cPayer.MinId, true);
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        lstPayer.Add(new Payer()
                        {
                            AgentId = GetSqlParameterValue<long>("AgentID"),
                            AgentUtin = GetSqlParameterValue<string>("AgentUTIN"),
                            AgentName = GetSqlParameterValue<string>("AgentName")
                        });

                    }
                }
                return lstPayer;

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
        /// Payers currently in the revenue payer setup for a ministry, listed so they can be
        /// disabled. Only AgentID and AgentName are filled.
        /// </summary>
        public List<Payer> Payer_ListByInstsApprovedForDisable(Payer cPayer)
        {
            // As with the other lists, an empty result means no rows matched, while null means an
            // exception was thrown and discarded without any message.
            try
            {
                List<Payer> lstPayer = new List<Payer>();
                ConfigureConnection("usp_BindPayerListInRevPayerSetup", Constants.Conn);               
                SetSqlParameterValue("MinID", cPayer.MinId, true);               
                using (Reader = Db.ExecuteReader(DbCmd))
                {
                    while (Reader.Read())
                    {
                        // AgentUtin is not read here, so it stays at its default, unlike the other
                        // approved-payer lists.
                        lstPayer.Add(new Payer()
                        {
                            AgentId = GetSqlParameterValue<long>("AgentID"),                            
                            AgentName = GetSqlParameterValue<string>("AgentName")
                        });

                    }
                }
                return lstPayer;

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
    }
}
