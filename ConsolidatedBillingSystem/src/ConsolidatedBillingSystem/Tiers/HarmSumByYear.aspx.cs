/*
 * On first load, reads the session institution code and redirects to the start page when it is
 * empty; its properties expose a configured service URL, the session merchant code and a ministry
 * code chosen from session and configuration.
 */
using Zaldetor.DataAccess.Entity;
using System;

namespace ConsolidatedBillingSystem.Tiers
{
    public class HarmSumByYear : System.Web.UI.Page
    {
        protected System.Web.UI.WebControls.Label lblMinCode;
        protected System.Web.UI.WebControls.Label lblMerchantCode;

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (!IsPostBack)
                {
                    lblMerchantCode.Text = SessionNullChecker.ObjectToString(Convert.ToString(Session["InstitutionCode"]));
                }

                if (string.IsNullOrEmpty(lblMerchantCode.Text))
                {
                    // Inside the first-load check, so an empty institution code stops the page
                    // only on the initial request.
                    Response.Redirect("~/Start");
                }
            }
        }

        protected string CMBSServiceUrlPath
        {
            get
            {
                string url = Global.Configs.ZaldetorWebUrl;
                return url;
            }
        }

        protected string MinCode
        {
            get
            {
                string minName = Convert.ToString(Session["MinName"]);
                string minCode = Convert.ToString(Session["MinistryCode"]);
                string harmName = Global.Configs.HarmonizedName;
                string status = SessionNullChecker.ObjectToString(Session["HarmonizedStatus"]);
                string expectedStatus = Global.Configs.HarmonizedStatus;

                string min;
                // && binds tighter than ||, so either the names match, or status converts to true
                // and equals the configured status; non-boolean status text throws
                // FormatException.
                if (minName == harmName || Convert.ToBoolean(status) && (status == Convert.ToString(expectedStatus)))
                {
                    // Returns the text "null", not a null reference; the getter also sets a label.
                    min = "null";
                    lblMerchantCode.Text = "10";
                }
                else
                {
                    min = minCode;
                    lblMinCode.Text = "10";
                }

                return min;
            }
        }

        protected string MerchantCode
        {
            get
            {
                string mda = Convert.ToString(Session["InstitutionCode"]);
                return mda;
            }
        }
    }
}
