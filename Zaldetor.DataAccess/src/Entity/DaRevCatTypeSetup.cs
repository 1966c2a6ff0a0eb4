using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;

namespace Zaldetor.DataAccess.Entity
{
    /// <summary>
    /// Data access for revenue category type setups and the category and sub-category lists built
    /// from them; errors are recorded on the argument entity, never thrown.
    /// </summary>
    public class DaRevCatTypeSetup : DaBaseClass
    {
        /// <summary>
        /// This method will chake if Revenue Category Type Setup exist and add it if it does not or 
        /// modify the detail if it exist and return the Revenue Category Types Setup.
        /// </summary>
        /// <param name="cRevCatTypeSetup"></param>
        /// <returns></returns>
        public RevCatTypeSetup RevenueCatTypeSetupDetails_InsertOrUpdate(RevCatTypeSetup cRevCatTypeSetup)
        {
            // Unlike the payer assessment save, this returns from inside the try on success, so
            // the return after the finally block is reached only after an exception.
            try
            {
                // ConfigureConnection must run before the eight parameters are set.
                this.ConfigureConnection("usp_RevenueCatTypeSetupDetails_InsertOrUpdate", Constants.Conn);
                this.SetSqlParameterValue("RevCatTypeID", cRevCatTypeSetup.RevCatTypeId);
                this.SetSqlParameterValue("CategoryName", cRevCatTypeSetup.CategoryName);
                this.SetSqlParameterValue("CategoryType", cRevCatTypeSetup.CategoryType);
                this.SetSqlParameterValue("Createdby", cRevCatTypeSetup.Createdby);
                // DateCreated is taken from the entity and is not set here, so the caller supplies
                // it for both insert and update.
                this.SetSqlParameterValue("DateCreated", cRevCatTypeSetup.DateCreated);
                // IsDeleted is sent with the save, so a record can be marked deleted through this
                // method as well as through the delete method.
                this.SetSqlParameterValue("IsDeleted", cRevCatTypeSetup.IsDeleted);
                this.SetSqlParameterValue("MinID", cRevCatTypeSetup.MinId);
                this.SetSqlParameterValue("RevdespID", cRevCatTypeSetup.RevdespId);

                // No output is read, so the RevCatTypeID of a newly inserted row is not copied
                // back to the entity.
                this.Db.ExecuteNonQuery(this.DbCmd);
                return cRevCatTypeSetup;
            }
            catch (Exception ex)
            {
                // A failure leaves ErrMsg set and ErrId = -1 on the same instance that is then
                // returned.
                cRevCatTypeSetup.ErrMsg = ex.Message;
                cRevCatTypeSetup.ErrId = -1;
            }
            finally
            {
                // This runs before either return statement takes effect, so Db and DbCmd are
                // always null once the method ends.
                this.Db = null;
                this.DbCmd = null;
            }
            return cRevCatTypeSetup;
        }
        /// <summary>
        /// This method will chake if Revenue Category Type Setup exist and delete it if it does.
        /// </summary>
        /// <param name="cRevCatTypeSetup"></param>
        /// <returns></returns>
        public RevCatTypeSetup RevenueCatTypeSetupDetails_Delete(RevCatTypeSetup cRevCatTypeSetup)
        {
            try
            {
                this.ConfigureConnection("usp_RevenueCatTypeSetupDetails_Delete", Constants.Conn);
                // Only RevCatTypeID is sent; the other fields of the entity are ignored.
                this.SetSqlParameterValue("RevCatTypeID", cRevCatTypeSetup.RevCatTypeId);
                this.Db.ExecuteNonQuery(this.DbCmd);
            }
            catch (Exception ex)
            {
                // Reporting works as in the save: the method does not throw, and ErrId = -1 marks
                // the failure.
                cRevCatTypeSetup.ErrMsg = ex.Message;
                cRevCatTypeSetup.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            return cRevCatTypeSetup;
        }
        /// <summary>
        /// This method will get all Revenue Category Type Setup and add it to a list or 
        /// return a list of a specified Revenue Category Types Setup.
        /// </summary>
        /// <param name="cRevCatTypeSetup"></param>
        /// <returns></returns>
        public List<RevCatTypeSetup> RevenueCatTypeSetupDetails_List(RevCatTypeSetup cRevCatTypeSetup)
        {
            // Creating the list inside the try means an error raised by ConfigureConnection still
            // returns an empty list instead of null.
            List<RevCatTypeSetup> RevCatTypeSetupList = null;
            try
            {
                RevCatTypeSetupList = new List<RevCatTypeSetup>();
                this.ConfigureConnection("usp_CategoryNameBind", Constants.Conn);
                // MinID, InstitutionCode and CategoryID are all sent on every call, whatever
                // values the entity holds.
                this.SetSqlParameterValue("MinID", cRevCatTypeSetup.MinId, true);
                this.SetSqlParameterValue("InstitutionCode", cRevCatTypeSetup.InstitutionCode, true);
                this.SetSqlParameterValue("CategoryID", cRevCatTypeSetup.CategoryId, true);
                // Configure output parameters
                // sNone in this release
                // Obligatory for data readers
                using (this.Reader = this.Db.ExecuteReader(this.DbCmd))
                {
                    // Only CategoryType and CategTypeID are mapped; all other fields of each
                    // returned item keep their defaults.
                    while (this.Reader.Read())
                    {
                        RevCatTypeSetup cRevCatTypeSetupData = new RevCatTypeSetup()
                        {
                            CategoryType = this.GetSqlParameterValue<string>("CategoryType"),
                            CategTypeId = this.GetSqlParameterValue<int>("CategTypeID"),
                        };
                        RevCatTypeSetupList.Add(cRevCatTypeSetupData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The rows read before the error remain in the returned list.
                cRevCatTypeSetup.ErrMsg = ex.Message;
                cRevCatTypeSetup.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            return RevCatTypeSetupList;
        }
        /// <summary>
        /// This method will get all Revenue Category fromRevenue Category Type Setup and add it to a list or 
        /// return a list of a specified Revenue Category from Revenue Category Types Setup.
        /// </summary>
        /// <param name="cRevCatTypeSetup"></param>
        /// <returns></returns>
        public List<RevCatTypeSetup> RevenueCatategory_Bind(RevCatTypeSetup cRevCatTypeSetup)
        {
            List<RevCatTypeSetup> RevCatTypeSetupList = null;
            try
            {
                RevCatTypeSetupList = new List<RevCatTypeSetup>();
                // This procedure is filtered by RevenueID, whereas the type list above is filtered
                // by CategoryID.
                this.ConfigureConnection("usp_BindCategoryName", Constants.Conn);
                this.SetSqlParameterValue("MinID", cRevCatTypeSetup.MinId, true);
                this.SetSqlParameterValue("InstitutionCode", cRevCatTypeSetup.InstitutionCode, true);
                this.SetSqlParameterValue("RevenueID", cRevCatTypeSetup.RevenueId, true);

                // Configure output parameters
                // sNone in this release
                // Obligatory for data readers
                using (this.Reader = this.Db.ExecuteReader(this.DbCmd))
                {
                    // Each item carries only CategoryName and CategoryId.
                    while (this.Reader.Read())
                    {
                        RevCatTypeSetup cRevCatTypeSetupData = new RevCatTypeSetup()
                        {
                            CategoryName = this.GetSqlParameterValue<string>("CategoryName"),
                            CategoryId = this.GetSqlParameterValue<int>("CategoryID"),
                        };
                        RevCatTypeSetupList.Add(cRevCatTypeSetupData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is set on the argument, not on the list items.
                cRevCatTypeSetup.ErrMsg = ex.Message;
                cRevCatTypeSetup.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            return RevCatTypeSetupList;
        }
        /// <summary>
        /// This method will get all Revenue Category fromRevenue Category Type Setup and add it to a list or 
        /// return a list of a specified Revenue Category from Revenue Category Types Setup.
        /// </summary>
        /// <param name="cRevCatTypeSetup"></param>
        /// <returns></returns>
        public List<RevCatTypeSetup> ManualRevenueCatategory_Bind(RevCatTypeSetup cRevCatTypeSetup)
        {
            List<RevCatTypeSetup> RevCatTypeSetupList = null;
            try
            {
                RevCatTypeSetupList = new List<RevCatTypeSetup>();
                // This mirrors RevenueCatategory_Bind but calls the manual assessment procedure,
                // with the same parameters and the same two columns.
                this.ConfigureConnection("usp_BindCategoryNameForManualAsst", Constants.Conn);
                this.SetSqlParameterValue("MinID", cRevCatTypeSetup.MinId, true);
                this.SetSqlParameterValue("InstitutionCode", cRevCatTypeSetup.InstitutionCode, true);
                this.SetSqlParameterValue("RevenueID", cRevCatTypeSetup.RevenueId, true);

                // Configure output parameters
                // sNone in this release
                // Obligatory for data readers
                using (this.Reader = this.Db.ExecuteReader(this.DbCmd))
                {
                    // If no category matches, an empty list is returned.
                    while (this.Reader.Read())
                    {
                        RevCatTypeSetup cRevCatTypeSetupData = new RevCatTypeSetup()
                        {
                            CategoryName = this.GetSqlParameterValue<string>("CategoryName"),
                            CategoryId = this.GetSqlParameterValue<int>("CategoryID"),
                        };
                        RevCatTypeSetupList.Add(cRevCatTypeSetupData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The caller must check ErrId on the argument to tell an empty result from a
                // failed one.
                cRevCatTypeSetup.ErrMsg = ex.Message;
                cRevCatTypeSetup.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            return RevCatTypeSetupList;
        }
        /// <summary>
        /// This method will get all Revenue Category fromRevenue Sub Category Type Setup and add it to a list or 
        /// return a list of a specified Revenue Category from Revenue Category Types Setup.
        /// </summary>
        /// <param name="cRevCatTypeSetup"></param>
        /// <returns></returns>
        public List<RevCatTypeSetup> ManualRevenueSubCatategory_Bind(RevCatTypeSetup cRevCatTypeSetup)
        {
            List<RevCatTypeSetup> RevCatTypeSetupList = null;
            try
            {
                RevCatTypeSetupList = new List<RevCatTypeSetup>();
                // Sub-categories are chosen by CategoryID, which is usually a CategoryId taken
                // from the manual category list above.
                this.ConfigureConnection("usp_BindSubCategoryNameForManualAsst", Constants.Conn);
                this.SetSqlParameterValue("MinID", cRevCatTypeSetup.MinId, true);
                this.SetSqlParameterValue("InstitutionCode", cRevCatTypeSetup.InstitutionCode, true);
                this.SetSqlParameterValue("CategoryID", cRevCatTypeSetup.CategoryId, true);

                // Configure output parameters
                // sNone in this release
                // Obligatory for data readers
                using (this.Reader = this.Db.ExecuteReader(this.DbCmd))
                {
                    // Each item carries CategTypeId and CategoryGrpName; the CategoryName and
                    // CategoryId fields stay at their defaults.
                    while (this.Reader.Read())
                    {
                        RevCatTypeSetup cRevCatTypeSetupData = new RevCatTypeSetup()
                        {
                            CategTypeId = this.GetSqlParameterValue<int>("CategTypeID"),
                            CategoryGrpName = this.GetSqlParameterValue<string>("CategoryGrpName"),
                        };
                        RevCatTypeSetupList.Add(cRevCatTypeSetupData);
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the other lists, the rows read before a failure are still returned.
                cRevCatTypeSetup.ErrMsg = ex.Message;
                cRevCatTypeSetup.ErrId = -1;
            }
            finally
            {
                this.Db = null;
                this.DbCmd = null;
            }
            return RevCatTypeSetupList;
        }
    }
}
