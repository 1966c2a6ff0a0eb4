using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// Data access for revenue names; unlike the other classes, the save and delete methods report
    /// failure by returning null, not by setting ErrId.
    /// </summary>
    public class DaRevenue : DaBaseClass
    {
        /// <summary>
        /// This method will chake if Revenue Name exist and add it if it does not or 
        /// modify the detail if it exist and return the Revenue Name.
        /// </summary>
        /// <param name="cRevenue"></param>
        /// <returns></returns>
        public Revenue RevenueName_InsertOrUpdate(Revenue cRevenue)
        {
            // A null return is the only failure signal here, so callers must test for null and get
            // no message.
            try
            {
                this.ConfigureConnection("usp_RevenueName_InsertOrUpdate", Constants.Conn);
                this.SetSqlParameterValue("RevenueID", cRevenue.RevenueId);
                this.SetSqlParameterValue("RevenueCode", cRevenue.RevenueCode);
                this.SetSqlParameterValue("RevenueName", cRevenue.RevenueName);
                // DateEntered comes from the entity, so the caller must set it for both insert and
                // update.
                this.SetSqlParameterValue("DateEntered", cRevenue.DateEntered);
                this.SetSqlParameterValue("IsDeleted", cRevenue.IsDeleted);
                this.SetSqlParameterValue("MinID", cRevenue.MinId);

                this.Db.ExecuteNonQuery(this.DbCmd);
                // This returns the same instance, with no new RevenueID read back after an insert.
                return cRevenue;
            }
            catch (Exception)
            {
                // The exception is dropped completely: no ErrMsg or ErrId is set on cRevenue.
                return null;
            }
            finally
            {
                // Db and DbCmd are cleared even though the try and catch both return, because
                // finally runs after either return.
                this.Db = null;
                this.DbCmd = null;
            }
        }
        /// <summary>
        /// This method will chake if Revenue Name exist and delete it if it does.
        /// </summary>
        /// <param name="cRevenue"></param>
        /// <returns></returns>
        public Revenue RevenueName_Delete(Revenue cRevenue)
        {
            try
            {
                this.ConfigureConnection("usp_RevenueName_Delete", Constants.Conn);
                // Only RevenueID is sent to the delete procedure.
                this.SetSqlParameterValue("RevenueID", cRevenue.RevenueId);
                this.Db.ExecuteNonQuery(this.DbCmd);
                return cRevenue;

            }
            catch (Exception)
            {
                // Any failure yields null, the same as in RevenueName_InsertOrUpdate.
                return null;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
        }
        /// <summary>
        /// This method will get all Revenue Name and add it to a list or 
        /// return a list of a specified Revenue Name.
        /// </summary>
        /// <param name="cRevenue"></param>
        /// <returns></returns>
        public List<Revenue> RevenueName_List(Revenue cRevenue)
        {
            List<Revenue> RevenueList = null;
            try
            {
                // The list methods follow the other classes' pattern: on failure they set ErrMsg
                // and ErrId on the argument and return the list.
                RevenueList = new List<Revenue>();
                this.ConfigureConnection("usp_RevenueName_List", Constants.Conn);
                this.SetSqlParameterValue("RevenueID", cRevenue.RevenueId, true);
                // Configure output parameters
                // sNone in this release
                // Obligatory for data readers
                using (this.Reader = this.Db.ExecuteReader(this.DbCmd))
                {
                    // Each row maps all six revenue columns, so the procedure must return every
                    // one of them.
                    while (this.Reader.Read())
                    {
                        Revenue cRevenueData = new Revenue()
                        {

                            RevenueId = this.GetSqlParameterValue<int>("RevenueID"),
                            RevenueCode = this.GetSqlParameterValue<string>("RevenueCode"),
                            RevenueName = this.GetSqlParameterValue<string>("RevenueName"),
                            DateEntered = this.GetSqlParameterValue<DateTime>("DateEntered"),
                            IsDeleted = this.GetSqlParameterValue<Boolean>("IsDeleted"),
                            MinId = this.GetSqlParameterValue<int>("MinID"),
                        };
                        RevenueList.Add(cRevenueData);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed read leaves the rows already added in RevenueList.
                cRevenue.ErrMsg = ex.Message;
                cRevenue.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            return RevenueList;
        }

        /// <summary>
        /// This method will get a list of Revenue By Ministry or 
        /// return a list of a specified Revenue Name.
        /// </summary>
        /// <param name="cRevenue"></param>
        /// <returns></returns>
        public List<Revenue> RevenueName_ListByMinistry(Revenue cRevenue)
        {
            List<Revenue> RevenueList = null;
            try
            {
                RevenueList = new List<Revenue>();
                this.ConfigureConnection("usp_RevenueName_ListByMinistry", Constants.Conn);
                // Only MinID is sent; RevenueID on the argument has no effect on this list.
                this.SetSqlParameterValue("MinID", cRevenue.MinId, true);
                // Configure output parameters
                // sNone in this release
                // Obligatory for data readers
                using (this.Reader = this.Db.ExecuteReader(this.DbCmd))
                {
                    // The mapping matches RevenueName_List, so both procedures must return the
                    // same columns.
                    while (this.Reader.Read())
                    {
                        Revenue cRevenueData = new Revenue()
                        {

                            RevenueId = this.GetSqlParameterValue<int>("RevenueID"),
                            RevenueCode = this.GetSqlParameterValue<string>("RevenueCode"),
                            RevenueName = this.GetSqlParameterValue<string>("RevenueName"),
                            DateEntered = this.GetSqlParameterValue<DateTime>("DateEntered"),
                            IsDeleted = this.GetSqlParameterValue<Boolean>("IsDeleted"),
                            MinId = this.GetSqlParameterValue<int>("MinID"),
                        };
                        RevenueList.Add(cRevenueData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller must check ErrId on the argument to tell an empty result from a
                // failure.
                cRevenue.ErrMsg = ex.Message;
                cRevenue.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            return RevenueList;
        }
    }
}
