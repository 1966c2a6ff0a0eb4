/*
 * Serves the disapproved-assessments page and exposes the service base URL and an agency filter
 * value to the markup. On first load, lblCmbsServiceUrl briefly holds the session institution code
 * for the check that sends users without one to ~/Start. The label then holds the resolved service
 * URL instead.
 */
using Zaldetor.DataAccess.Utils;
using Zaldetor.DataAccess.Entity;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class DisapprovedAssessments : System.Web.UI.Page
    {        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                if (!IsPostBack)
                {
                    lblCmbsServiceUrl.Text = SessionNullChecker.ObjectToString(Convert.ToString(Session["InstitutionCode"]));
                }

                // The label is null or empty when the session has no institution code; the page
                // then redirects to the start page.
                if (string.IsNullOrEmpty(lblCmbsServiceUrl.Text))
                {
                    Response.Redirect("~/Start");
                }
                // The same label is reused: after the check it holds the resolved service URL, not
                // the institution code.
                lblCmbsServiceUrl.Text = ResolveUrl(Global.Configs.CMBSServiceUrl);

            }

        }
        protected string CMBSServiceUrlPath
        {
            get
            {
                string cmbsApiUrl = Global.Configs.CMBSServiceUrl;
                return cmbsApiUrl;
            }
        }

        /// <summary>
        /// Returns the string "null", not a null reference, in two cases: the session agency name
        /// equals the configured HarmonizedName, or the session status parses as true and matches
        /// the configured status text exactly. Otherwise it returns the session MinID. The ||
        /// short-circuits, so a name match skips the parse. A status other than true or false (in
        /// any letter case) makes Convert.ToBoolean throw FormatException. The text comparison is
        /// case-sensitive, so "true" against a configured "True" falls through to MinID.
        /// </summary>
        protected string Decider
        {
            get
            {
                string minName = System.Convert.ToString(Session["MinName"]);
                string minsValue = Convert.ToString(Session["MinID"]);
                string harmValueName = Global.Configs.HarmonizedName;
                string harmvalueStatus = SessionNullChecker.ObjectToString(Session["HarmonizedStatus"]);
                string harmvalueHarmStatus = Global.Configs.HarmonizedStatus;
                string mdasValueRetrieved;
                if (minName == harmValueName || ((System.Convert.ToBoolean(harmvalueStatus)) && (harmvalueStatus == Convert.ToString(harmvalueHarmStatus))))
                {
                    mdasValueRetrieved = "null";
                }
                else
                {
                    mdasValueRetrieved = minsValue;
                }
                return mdasValueRetrieved;
            }
        }
 
    }
}
