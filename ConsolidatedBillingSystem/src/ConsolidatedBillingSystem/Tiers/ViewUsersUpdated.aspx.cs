/*
 * Lists the users for the session's ministry and institution and enables each user whose row
 * checkbox is ticked. On the first request only, Page_Load binds rptViewUsers through
 * UsersInformationService. The approve button then walks the repeater and runs usp_EnableUserinfo
 * once for each checked row. If no row is checked, it shows a message and a client popup instead.
 * Errors are written to a log file under Logs/ErrorLog and redirect to ~/Issues.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI;
using System.Web.UI.WebControls;
using ConsolidatedBillingSystem.ErrorLog;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;
using Serilog;
using Zaldetor.Core.Entity;
using Zaldetor.AppService.Apps;
using System.Security.Cryptography;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ViewUsersUpdated : Page
    {
        /// <summary>
        /// Number of users bound by the last AllUserList call.
        /// </summary>
        private int _recordCount;

        private readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        private SqlCommand _cmd;

        private string _str;

        public static readonly string Constr = ConfigurationManager.ConnectionStrings["conStr"].ConnectionString;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                 AllUserList();
               
                LblMsg.Visible = false;

            }
        }
       
        
        private void AllUserList()
        {
            UsersInformation users = new UsersInformation();
            // Convert.ToInt32 turns a missing session value into 0.
            users.MinId =Convert.ToInt32(Session["MinID"]);
            users.InstitutionCode = Convert.ToInt32(Session["InstitutionCode"]);
            UsersInformationService users_Service = new UsersInformationService();
            var uzers = users_Service.AllAssUserList(users);
                       
            rptViewUsers.DataSource = uzers;
            rptViewUsers.DataBind();

            _recordCount = uzers.Count;
        }





        /// <summary>
        /// The list is bound only on the first request, so the items walked here are those rebuilt
        /// for the postback, carrying the checkbox states as posted.
        /// </summary>
        public void GetSelectedTrueRecords()
        {
            bool exceptionOccured = false;
            int checkedCount = 0;

            try
            {

                foreach (RepeaterItem item in rptViewUsers.Items)
                {
                    CheckBox cb = (CheckBox)item.FindControl("cbSelect");

                    if (cb != null && cb.Checked)
                    {
                        checkedCount++;

                        HiddenField hf = (HiddenField)item.FindControl("HiddenUserID");
                        string userID = hf.Value;
                        string isEnable = "1";

                        // This value is overwritten for each checked row, so the session ends up
                        // holding the last enabled user's ID.
                        Session["userID"]=Convert.ToInt32(userID);

                        using (var cmd = new SqlCommand("[usp_EnableUserinfo]") { CommandType = CommandType.StoredProcedure })
                        {
                            // isEnable is always passed as "1"; each row runs its own command, so
                            // rows enabled before a failing row stay enabled.
                            cmd.Parameters.AddWithValue("@isEnable", isEnable);
                            cmd.Parameters.AddWithValue("@userID", Convert.ToInt32(userID));

                            DbUtils.ExecuteSqlCommand(cmd);
                            LblMsg.Visible = true;
                            LblMsg.Text = "Record updated successfully.";
                        }


                    }
                }

                // With nothing checked, this registers a startup script that calls ShowPopupGood()
                // on the client, and Label2 gets the same text as LblMsg.
                if (checkedCount == 0)
                {
                    LblMsg.Visible = true;
                    LblMsg.Text = "Please make a valid selection.";

                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGood();", true);

                   
                    Label2.Text = LblMsg.Text;
                    return;
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                CreateLogFiles errorLog = new CreateLogFiles();
                errorLog.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                exceptionOccured = true;
            }


            if (exceptionOccured)
            {
                Response.Redirect("~/Issues");
            }

        }




        protected void Btnapprd_OnClick(object sender, EventArgs e)
        {
            GetSelectedTrueRecords();
        }
    }
}
