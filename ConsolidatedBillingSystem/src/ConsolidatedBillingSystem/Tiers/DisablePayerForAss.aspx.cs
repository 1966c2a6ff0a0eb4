/*
 * Lets a user disable a tax payer for assessment within the session's MinID. First load fills
 * DdlTaxAgent through BindPayer. Choosing a payer binds rptRevenuePaya from
 * SelectExistRevenuePayer, and each bound row loads its own detail repeater and a liabilities
 * total in rptRevenuePaya_OnItemDataBound. BtnSave runs Revisedass, which checks the selection and
 * reason, calls usp_DisabledPayerForAssmt, and reports the outcome by label and popup script. It
 * then clears the repeater.
 */
using System;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web.UI;
using Zaldetor.AppService.Apps;
using Zaldetor.Core.Entity;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Newtonsoft.Json;
using Serilog;
using Constants = Zaldetor.DataAccess.Utils.Constants;
using MSC = System.Data.SqlClient;
using WCL = System.Web.UI.WebControls;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class DisablePayerForAss : Page

    {
        private readonly MSC.SqlConnection _con = new MSC.SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);

        /// <summary>
        /// On first load the session check runs before BindPayer, so no payer query is made for a
        /// request without a UserName.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (String.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {
                    Response.Redirect("~/AccessDenied");
                    return;
                }
                BindPayer();
            }
        }

        /// <summary>
        /// Lists payers approved for disabling within the session's MinID, with AgentName as text
        /// and AgentID as value; a missing MinID becomes 0 through Convert.ToInt64.
        /// </summary>
        private void BindPayer()
        {

            var issueencountered = false;
            try
            {
                var payer = new Payer { MinId = Convert.ToInt64(Session["MinID"]) };
                var revisedassessment = new PayerServices();
                var getAgency = revisedassessment.Payer_ListByInstsApprovedForDisable(payer);
                DdlTaxAgent.DataSource = getAgency;
                DdlTaxAgent.DataTextField = "AgentName"; //Column name in the database table
                DdlTaxAgent.DataValueField = "AgentID"; //as above
                DdlTaxAgent.DataBind();
                // Unless the markup sets AppendDataBoundItems, DataBind clears earlier items, so
                // rerunning this after a save adds no second prompt; the prompt's value is its own
                // text, which never parses as a number.
                DdlTaxAgent.Items.Insert(0, new WCL.ListItem("-- Select Tax Payer --"));
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                // A new logger is built on each failure and writes to the Logs table through
                // Constants.Conn.
                var log5 = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log5.Fatal("Method:BindPayer, Page: DisablePayerForAss - thrown an error - " + ex.Message);
                issueencountered = true;
            }

            // The redirect sits outside the try so the exception it raises to end the response is
            // not caught above.
            if (issueencountered) Response.Redirect("~/Issues");
        }


        /// <summary>
        /// Validates the selection and reason, then disables the chosen payer and reports the
        /// result on the page.
        /// </summary>
        private void Revisedass()
        {

            var issueencountered = false;

            // This first check also shows its message as a browser alert through
            // UnsuccessfulMessage; the reason check below only sets the label.
            if (DdlTaxAgent.SelectedItem == null || string.IsNullOrWhiteSpace(DdlTaxAgent.SelectedValue))
            {
                LblMsg.Text = "Please make a valid selection";
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
                UnsuccessfulMessage(LblMsg.Text);
                return;
            }

            // Only an exactly empty reason is refused; a reason of spaces passes.
            if (TxtReason.Text == string.Empty)
            {
                LblMsg.Text = "Please give detail reasons for disabling the selected tax payer";
                LblMsg.ForeColor = System.Drawing.Color.Red;
                LblMsg.Visible = true;
                return;
            }
            // A selected value that does not parse, such as the prompt item, leaves agentID at 0,
            // and that 0 is what @AgentID receives.
            long agentID = 0; var parsed2 = long.TryParse(DdlTaxAgent.SelectedValue,
                out agentID);
            var InstCode = Convert.ToInt32(Session["InstitutionCode"]);
            var MinID = Convert.ToInt64(Session["MinID"]);

            try
            {

                var result = new MSC.SqlCommand("[usp_DisabledPayerForAssmt]")
                { CommandType = CommandType.StoredProcedure };

                result.Parameters.AddWithValue("@AgentID", agentID);
                // MinID is sent as a string here, while the list and detail queries send it as a
                // number.
                result.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                result.Parameters.AddWithValue("@Createdby", Convert.ToString(Session["UserName"]));

                if (TxtReason != null) result.Parameters.AddWithValue("@ReversalComment", TxtReason.Text);

                // The numeric return from ExecuteSqlCommandWitReturn decides the outcome: zero or
                // less goes to the failure branch, anything above to success.
                var dt = DbUtils.ExecuteSqlCommandWitReturn(result);


                if (dt <= 0)
                {

                    LblMsg.Text = "Payer disable for assessment request not successful ";
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;
                    TxtReason.Text = string.Empty;
                    rptRevenuePaya.DataSource = null;
                    rptRevenuePaya.DataBind();
                }
                else
                {

                    LblMsg.Text = "Payer successfully disable for assessment ";
                    LblMsg.Visible = true;
                    LblMsg.ForeColor = System.Drawing.Color.Red;

                    // The payer list is rebound only on success, while the repeater is emptied in
                    // both branches.
                    BindPayer();
                    TxtReason.Text = string.Empty;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupGud();", true);
                    LblGudMsg.Text = LblMsg.Text;

                    rptRevenuePaya.DataSource = null;
                    rptRevenuePaya.DataBind();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                var log5 = new LoggerConfiguration().WriteTo.MSSqlServer(Constants.Conn, "Logs").CreateLogger();
                log5.Fatal("Method:Revisedass, Page: DisablePayerForAss - thrown an error - " + ex.Message);
                issueencountered = true;
            }

            if (issueencountered) Response.Redirect("~/Issues");

        }
        protected void BtnSave_OnClick(object sender, EventArgs e)
        {
            Revisedass();
        }

        /// <summary>
        /// title is also the script registration key, and a second registration with the same type
        /// and key in one request is ignored, so two messages under one title give one alert.
        /// </summary>
        private void MessageBox(string message, string title = "title")
        {
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), title, "alert('" + message + "');", true);
        }

        /// <summary>
        /// SuccessfulMessage and UnsuccessfulMessage both forward msg to MessageBox and differ only
        /// in the key, so one success and one failure alert can both appear in a request.
        /// </summary>
        public void SuccessfulMessage(string msg)
        {
            var successMsg = msg;
            var script = "window.onload = function(){ alert('";
            script += successMsg;
            script += "')};";
            MessageBox(successMsg, "Successful");
        }

        public void UnsuccessfulMessage(string msg)
        {
            var successMsg = msg;
            var script = "window.onload = function(){ alert('";
            script += successMsg;
            script += "')};";
            MessageBox(successMsg, "UnSuccessful");
        }

        /// <summary>
        /// Runs once per outer repeater row, skipping header, footer and separator rows; it fetches
        /// that payer's details for the session MinID and binds the nested repeater inside the row.
        /// </summary>
        protected void rptRevenuePaya_OnItemDataBound(object sender, WCL.RepeaterItemEventArgs e)
        {
            if (e.Item.ItemType == WCL.ListItemType.Item || e.Item.ItemType == WCL.ListItemType.AlternatingItem)
            {
                var hfAgentID = e.Item.FindControl("HiddenAgentID") as WCL.HiddenField;
                var rptRevenuePayaDetails = e.Item.FindControl("rptRevenuePayaDetails") as WCL.Repeater;

                // MinID passes through Convert.ToInt32 before becoming a string, so a session
                // value outside the Int32 range throws OverflowException.
                var MinID = Convert.ToInt32(Session["MinID"]).ToString();
                var result = new MSC.SqlCommand("dbo.SelExistRevenuePayaDetails")
                { CommandType = CommandType.StoredProcedure };

                result.Parameters.AddWithValue("@AgentID", hfAgentID.Value);
                result.Parameters.AddWithValue("@MinID", MinID);

                var dt = DbUtils.SqlSelect(result);
                var json = JsonConvert.SerializeObject(dt);

                Console.WriteLine(dt);

                if (dt.Rows.Count > 0)
                {
                    rptRevenuePayaDetails.DataSource = dt;
                    rptRevenuePayaDetails.DataBind();

                    // Relies on the nested repeater's last control being its footer, with
                    // lblunpaid found inside that footer's first child control.
                    var totalunpaidLabel =(WCL.Label) rptRevenuePayaDetails.Controls[rptRevenuePayaDetails.Controls.Count - 1].Controls[0].FindControl("lblunpaid");
                    // Field<decimal> throws on a null Total_Liabilities; rows of 1000.5 and 234
                    // sum to 1234.5, which N2 shows as 1,234.50 under an English culture.
                    var totalunpaidResult = dt.AsEnumerable().Sum(row => row.Field<decimal>("Total_Liabilities"));

                    totalunpaidLabel.Text = totalunpaidResult.ToString("N2");

                }
                else
                {
                    // An empty detail result shows the failure popup and empties both the nested
                    // repeater and the outer one.
                    LblMsg.Text = "No Record Found, please try again.";
                    LblMsg.Visible = true;
                    ClientScript.RegisterStartupScript(GetType(), "alert", "ShowPopupBad();", true);
                    lblBadMessage.Text = LblMsg.Text;

                    rptRevenuePayaDetails.DataSource = null;
                    rptRevenuePayaDetails.DataBind();

                    rptRevenuePaya.DataSource = null;
                    rptRevenuePaya.DataBind();
                }
            }
        }

        /// <summary>
        /// The prompt item or any other non-numeric value clears the outer repeater; a valid
        /// AgentID binds it from SelectExistRevenuePayer, which raises
        /// rptRevenuePaya_OnItemDataBound for each row.
        /// </summary>
        protected void DdlTaxAgent_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            long agentId;
            if (!long.TryParse(DdlTaxAgent.SelectedValue, out agentId))
            {
                rptRevenuePaya.DataSource = null;
                rptRevenuePaya.DataBind();
                return;
            }

            var result = new MSC.SqlCommand("[SelectExistRevenuePayer]")
            { CommandType = CommandType.StoredProcedure };

            result.Parameters.AddWithValue("@AgentID", agentId);
            result.Parameters.AddWithValue("@MinID", Convert.ToInt32(Session["MinID"]));

            var dt = DbUtils.SqlSelect(result);

            rptRevenuePaya.DataSource = dt;
            rptRevenuePaya.DataBind();
        }
    }
}
