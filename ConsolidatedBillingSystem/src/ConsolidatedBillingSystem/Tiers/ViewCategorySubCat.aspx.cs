/*
 * Shows revenue categories, each with a nested list of sub-category details, for the signed-in
 * user's institution, in one of two layouts chosen by the session's harmonized status. On first
 * load, a user whose status matches the configured harmonized status gets a ministry drop-down and
 * an all-ministries checkbox. Other users get the category repeater bound straight from the
 * session ministry. Picking a ministry rebinds the category repeater for that ministry, while
 * ticking the checkbox binds the harmonized repeater for the whole institution. Each bind method
 * and change handler logs and mails exceptions, then redirects to the issues page.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using ConsolidatedBillingSystem.ErrorLog;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Microsoft.SqlServer.Server;
using Newtonsoft.Json;
using static Zaldetor.DataAccess.Utils.MyOwnDbUtility;


namespace ConsolidatedBillingSystem.Tiers
{
    public class ViewCategorySubCat : System.Web.UI.Page
    {
        readonly SqlConnection _con = new SqlConnection(ConfigurationManager.ConnectionStrings["conStr"].ConnectionString);
        public SqlCommand Cmd = new SqlCommand();
        public SqlDataReader Dr;
        public DataSet Ds;
        public DataTable Dt = new DataTable();
        public SqlDataAdapter Sdp = new SqlDataAdapter();
        private int _recordCount;
        protected System.Web.UI.WebControls.Label LblMsg;
        protected System.Web.UI.WebControls.PlaceHolder DetermineMinistry;
        /// <summary>
        /// Both labels are overwritten on every category row bind with the session institution code
        /// and ministry ID as integers. The row handlers then pass the label text as procedure
        /// parameters, so a missing session value is sent as "0".
        /// </summary>
        protected System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected System.Web.UI.WebControls.Label LblMinID;
        protected System.Web.UI.WebControls.DropDownList DdlHarministry;
        protected System.Web.UI.WebControls.Panel PlaceHodaChk;
        protected System.Web.UI.WebControls.CheckBox ChbAllMinis;
        protected System.Web.UI.WebControls.Repeater RptCatSubCat;
        protected System.Web.UI.WebControls.Repeater RptHarmCatSubCat;

        protected void Page_Load(object sender, EventArgs e)
        {

            // Only the first request runs the sign-in check and the initial bind; postbacks go
            // straight to the event handlers.
            if (!IsPostBack)
            {
                // Convert.ToString turns a missing session value into an empty string, so an
                // absent or empty user name both count as not signed in.
                if (string.IsNullOrEmpty(Convert.ToString(Session["UserName"])))
                {


                    Response.Redirect("~/AccessDenied");
                    return;
                }

                // Chooses the layout from the harmonized status and does the first bind.
                UserLevelId();
                // Runs after any first bind, so a "No Record Found" message set by a row handler
                // during that bind is hidden again here.
                LblMsg.Visible = false;

            }
        }


        /// <summary>
        /// Rebinds the category repeater for the chosen ministry, but only when the session
        /// harmonized status matches the configured one; otherwise the page is left as it is.
        /// </summary>
        protected void DdlHarministry_OnTextChanged(object sender, EventArgs e)
        {
            var genError = false;
            try
            {
                var subHarmStatus = Convert.ToString(Session["HarmonizedStatus"]);
                var harmStatus = Global.Configs.HarmonizedStatus;

                // Both sides go through Convert.ToString, so the values compare as text; a missing
                // session value becomes an empty string and does not match.
                if (subHarmStatus == Convert.ToString(harmStatus))
                {
                    BindCateSubGrdByMinsitry();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new CreateLogFiles();
                log.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
                genError = true;

            }
            // The redirect sits after the try block, so the request abort that Response.Redirect
            // raises is not caught and logged as an error.
            if (genError)
            {
                Response.Redirect("~/Issues");
            }
        }


        protected void ChbAllMinis_OnCheckedChanged(object sender, EventArgs e)
        {
            var genError = false;
            try
            {
                // Checked: binds the harmonized repeater for the whole institution, disables the
                // drop-down and reloads its ministry list.
                if (ChbAllMinis.Checked)
                {
                    BindCateSubGrdviewGeneral();
                    DdlHarministry.Enabled = false;
                    BindHarmMinsitry();
                    RptHarmCatSubCat.Visible = true;
                    RptCatSubCat.Visible = false;
                }
                else
                {

                    // Unchecked: binding null empties both repeaters and the drop-down is enabled
                    // again. The category repeater stays empty until a drop-down change binds it.
                    RptCatSubCat.DataSource = null;
                    RptCatSubCat.DataBind();
                    RptHarmCatSubCat.DataSource = null;
                    RptHarmCatSubCat.DataBind();
                    DdlHarministry.Enabled = true;
                    BindHarmMinsitry();
                    RptHarmCatSubCat.Visible = false;


                }

            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
                var log = new CreateLogFiles();
                log.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
                genError = true;
            }

            if (genError)
            {
                Response.Redirect("~/Issues");
            }
        }


        #region UserLevelId

        /// <summary>
        /// A harmonized match shows the ministry chooser and the checkbox and leaves both repeaters
        /// unbound until the user acts. Any other status binds categories for the session's own
        /// ministry and hides the harmonized controls.
        /// </summary>
        private void UserLevelId()
        {
            var genError = false;
            try
            {

                var subHarmStatus = Convert.ToString(Session["HarmonizedStatus"]);
                var harmStatus = Global.Configs.HarmonizedStatus;


                if (subHarmStatus == Convert.ToString(harmStatus))
                {
                    BindHarmMinsitry();
                    DetermineMinistry.Visible = true;
                    PlaceHodaChk.Visible = true;

                }
                else
                {

                    BindCateSubGridView();
                    DetermineMinistry.Visible = false;
                    PlaceHodaChk.Visible = false;
                    RptHarmCatSubCat.Visible = false;
                    RptCatSubCat.Visible = true;
                }




            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
                var log = new CreateLogFiles();
                log.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
                genError = true;
            }

            if (genError)
            {
                Response.Redirect("~/Issues");
            }


        }


        /// <summary>
        /// Fills the drop-down with each distinct ministry that has non-deleted rows for the
        /// session institution, sorted by name, with a placeholder on top.
        /// </summary>
        private void BindHarmMinsitry()
        {
            var genError = false;
            try
            {
                var constr = ConfigurationManager.ConnectionStrings["constr"].ConnectionString;

                using (var con = new SqlConnection(constr))
                {
                    using (var cmd = new SqlCommand(
                        " SELECT DISTINCT VwCategorySubCategoryNew.MinID, VwCategorySubCategoryNew.MinName  FROM VwCategorySubCategoryNew " +
                        "WHERE  IsDeleted = 0 AND InstitutionCode = @InstitutionCode" +
                        " ORDER BY MinName ASC"))
                    {
                        cmd.CommandType = CommandType.Text;
                        // The institution code is parsed to an integer and sent back as text. A
                        // missing value is therefore sent as "0", and a non-numeric value throws
                        // into the catch.
                        cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToInt32(Session["InstitutionCode"]).ToString());
                        cmd.Connection = con;
                        con.Open();

                        // The drop-down binds directly from the open reader, so the connection has
                        // to stay open until DataBind finishes; Close comes afterwards.
                        DdlHarministry.DataSource = cmd.ExecuteReader();
                        DdlHarministry.DataTextField = "MinName";
                        DdlHarministry.DataValueField = "MinID";
                        DdlHarministry.DataBind();
                        // Inserted after DataBind because binding replaces the items. If the
                        // placeholder stays selected, its value 0 is what BindCateSubGrdByMinsitry
                        // sends.
                        DdlHarministry.Items.Insert(0, new System.Web.UI.WebControls.ListItem("-- Select Ministry Name --", "0"));
                        con.Close();
                    }
                }

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new CreateLogFiles();
                log.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
                genError = true;
            }

            if (genError)
            {
                Response.Redirect("~/Issues");
            }



        }


        #endregion


        #region Bind cate/Sub cate grid view For selected ministry

        /// <summary>
        /// Binds the category repeater for the ministry stored in session; it is used for users
        /// outside the harmonized status.
        /// </summary>
        private void BindCateSubGridView()
        {
            var genError = false;
            try

            {
                var cmd = new SqlCommand("[usp_RevCatSubSetup_Details]")
                {
                    CommandType = CommandType.StoredProcedure
                };


                // Both session values are passed through Convert.ToString here, so a missing value
                // becomes an empty string rather than the "0" used by the row handlers.
                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                cmd.Parameters.AddWithValue("@MinID", Convert.ToString(Session["MinID"]));
                var dt = DbUtils.SqlSelect(cmd);
                RptCatSubCat.DataSource = dt;
                // DataBind raises RptCatSubCat_OnItemDataBound for each category row, and each
                // call runs its own detail query.
                RptCatSubCat.DataBind();
                RptCatSubCat.Visible = true;
                RptHarmCatSubCat.Visible = false;
                // Set after DataBind, so any "No Record Found" message shown by a row during this
                // bind is cleared.
                LblMsg.Visible = false;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new CreateLogFiles();
                log.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
                genError = true;
            }

            if (genError)
            {
                Response.Redirect("~/Issues");
            }



        }

        #endregion


        #region Bind cate/Sub cate grid view By Harmisation ministry

        /// <summary>
        /// Runs the same procedure as BindCateSubGridView, but takes the ministry from the
        /// drop-down instead of the session.
        /// </summary>
        private void BindCateSubGrdByMinsitry()
        {
            var genError = false;
            try
            {
                var cmd = new SqlCommand("[usp_RevCatSubSetup_Details]")
                {
                    CommandType = CommandType.StoredProcedure
                };


                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                // The placeholder's "0" converts to 0. An empty SelectedValue, as with no items,
                // throws FormatException and ends in the issues redirect.
                cmd.Parameters.AddWithValue("@MinID", Convert.ToInt32(DdlHarministry.SelectedValue));
                var dt = DbUtils.SqlSelect(cmd);
                RptCatSubCat.DataSource = dt;
                RptCatSubCat.DataBind();
                RptHarmCatSubCat.Visible = false;
                RptCatSubCat.Visible = true;
                LblMsg.Visible = false;

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new CreateLogFiles();
                log.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
                genError = true;
            }

            if (genError)
            {
                Response.Redirect("~/Issues");
            }



        }
        #endregion

        #region Bind Cate/ Sub grid view For General

        /// <summary>
        /// Binds the harmonized repeater with the institution's categories through a procedure that
        /// takes no ministry.
        /// </summary>
        private void BindCateSubGrdviewGeneral()
        {
            var genError = false;
            try
            {
                var cmd = new SqlCommand("[usp_RevHarmCatSubSetup_Details]")
                {
                    CommandType = CommandType.StoredProcedure
                };


                cmd.Parameters.AddWithValue("@InstitutionCode", Convert.ToString(Session["InstitutionCode"]));
                var dt = DbUtils.SqlSelect(cmd);
                RptHarmCatSubCat.DataSource = dt;
                // Each row raises RptHarmCatSubCat_OnItemDataBound. LblMsg is not reset
                // afterwards, so it keeps whatever the last row set.
                RptHarmCatSubCat.DataBind();
                RptCatSubCat.Visible = false;
                RptHarmCatSubCat.Visible = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                var log = new CreateLogFiles();
                log.ErrorLog(Server.MapPath("Logs/ErrorLog"), ex.Message);
                ExceptionLogging.SendErrorTomail(ex, System.Web.HttpContext.Current.Request.Url.ToString());
                genError = true;
            }

            if (genError)
            {
                Response.Redirect("~/Issues");
            }

        }
        #endregion

        /// <summary>
        /// For each data row (header, footer and separator items are skipped), reads the category
        /// ID from the row's hidden field. It then fills the row's nested repeater with that
        /// category's details for the session institution and ministry. Exceptions are not caught
        /// here; they propagate to the bind method whose DataBind raised this event, and that
        /// method logs and redirects.
        /// </summary>
        protected void RptCatSubCat_OnItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {

            if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item ||
                e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem)
            {

                var hiddenCategoryId = e.Item.FindControl("HiddenCategoryID") as System.Web.UI.WebControls.HiddenField;
                var catId = hiddenCategoryId.Value;
                var rePSubCat = e.Item.FindControl("rptRptCatSubCatDetail") as System.Web.UI.WebControls.Repeater;

                lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();

                var cmd = new SqlCommand("[usp_RevCatSubSetup_FullDetails]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                cmd.Parameters.AddWithValue("@CatID", catId);
                cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                var dt = DbUtils.SqlSelect(cmd);

                var json = JsonConvert.SerializeObject(dt);
                Console.WriteLine(dt);

                // LblMsg is shared by all rows, so the last row decides. For example, categories
                // with 2, 0 and 5 detail rows end with the message hidden; 2, 5, 0 ends with it
                // shown.
                if (dt.Rows.Count > 0)
                {
                    rePSubCat.DataSource = dt;
                    rePSubCat.DataBind();
                    LblMsg.Visible = false;
                }
                else
                {
                    LblMsg.Text = "No Record Found, please try again.";
                    LblMsg.Visible = true;
                }




            }



        }

        /// <summary>
        /// Does the same per-row lookup as RptCatSubCat_OnItemDataBound for the harmonized
        /// repeater. It uses the same detail procedure and session ministry, and needs
        /// HiddenCategoryID and rptRptCatSubCatDetail in each item template.
        /// </summary>
        protected void RptHarmCatSubCat_OnItemDataBound(object sender, System.Web.UI.WebControls.RepeaterItemEventArgs e)
        {

            if (e.Item.ItemType == System.Web.UI.WebControls.ListItemType.Item ||
                e.Item.ItemType == System.Web.UI.WebControls.ListItemType.AlternatingItem)
            {

                var hiddenCategoryId = e.Item.FindControl("HiddenCategoryID") as System.Web.UI.WebControls.HiddenField;
                var catId = hiddenCategoryId.Value;
                var rePSubCat = e.Item.FindControl("rptRptCatSubCatDetail") as System.Web.UI.WebControls.Repeater;

                lbl_InstitutionCode.Text = Convert.ToInt32(Session["InstitutionCode"]).ToString();
                LblMinID.Text = Convert.ToInt32(Session["MinID"]).ToString();

                var cmd = new SqlCommand("[usp_RevCatSubSetup_FullDetails]")
                {
                    CommandType = CommandType.StoredProcedure
                };

                cmd.Parameters.AddWithValue("@CatID", catId);
                cmd.Parameters.AddWithValue("@InstitutionCode", lbl_InstitutionCode.Text);
                cmd.Parameters.AddWithValue("@MinID", LblMinID.Text);
                var dt = DbUtils.SqlSelect(cmd);

                var json = JsonConvert.SerializeObject(dt);
                Console.WriteLine(dt);

                // An empty result leaves the nested repeater unbound for this row. The shared
                // message label then follows the same last-row rule as in the other handler.
                if (dt.Rows.Count > 0)
                {
                    rePSubCat.DataSource = dt;
                    rePSubCat.DataBind();
                    LblMsg.Visible = false;
                }
                else
                {
                    LblMsg.Text = "No Record Found, please try again.";
                    LblMsg.Visible = true;
                }




            }




        

        }
    }
}
