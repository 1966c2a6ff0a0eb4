/*
 * Shows the rate details for one agency. On first load, if the session holds an institution code,
 * the agency id is put into lblMinId and DetailsOfRates runs the BindDetailsOfMDAWithRates stored
 * procedure with that id. The result is bound to a repeater, and the MinName of the first row
 * labels the page. Any failure is logged to the SQL Logs table and redirects to ~/Issues.
 */
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class DetailsOfRate : System.Web.UI.Page
    {


        /// <summary>
        /// Rates are bound only when an institution code is in session; the agency is the one chosen
        /// on ~/Rates (RateMinId), else the user's own (MinID).
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (!String.IsNullOrEmpty(Convert.ToString(Session["InstitutionCode"])))
                {
                    lblMinId.Text = Convert.ToString(Session["RateMinId"] ?? Session["MinID"]);
                    DetailsOfRates();
                }
            }


        }


        private void DetailsOfRates()
        {
            bool isError = false;
            try
            {
                ArrayList detailsOfRate = new ArrayList();
                SqlCommand sp = new SqlCommand("BindDetailsOfMDAWithRates");
                sp.CommandType = CommandType.StoredProcedure;
                // Convert.ToInt64 throws on empty or non-numeric label text; the catch below turns
                // that into a log entry and a redirect.
                sp.Parameters.AddWithValue("@MinID", Convert.ToInt64(lblMinId.Text));
                DataSet mySet;
                mySet = StoreProcedureHandler.SqlSelectDataSet(sp, Constants.Conn);

                if ((mySet != null) && (mySet.Tables.Count > 0))
                {
                    // The whole DataSet is bound; with no DataMember set, the repeater uses the
                    // first table.
                    VwSumHarmDetailsRepeat.DataSource = mySet;
                    VwSumHarmDetailsRepeat.DataBind();

                    // Only MinName is mapped from each row. If the table has no rows,
                    // FirstOrDefault returns null, reading MinName throws, and the catch handles
                    // it.
                    List<DetailsOfMDAWithRates> techFoodList =
                        (from dataRow in mySet.Tables[0].AsEnumerable()
                         select new DetailsOfMDAWithRates
                         {
                             MinName = dataRow.Field<string>("MinName")
                         }).ToList();
                    DetailsOfMDAWithRates detailsofRates1 = techFoodList.FirstOrDefault();
                    lblMinName.Text = detailsofRates1.MinName;


                }
            }
            catch (Exception e)
            {
                // The exception is written to the console as well as to the Logs table.
                Console.WriteLine(e);
                var logger = new LoggerConfiguration()
                  .WriteTo.MSSqlServer(Constants.Conn, "Logs", autoCreateSqlTable: false)
                  .CreateLogger();
                logger.Fatal("Method:DetailsOfRates, Page: DetailsOfRate - thrown an error - " + e.Message);

                isError = true;

            }
            if (isError)
            {
                Response.Redirect("~/Issues");
            }
        }



    }
}
