/*
 * Serves the disapproved-payer-setups page and exposes the resolved service URL and an agency
 * filter value to the markup. Unlike the similar pages, Page_Load does not check the session for
 * an institution code.
 */
using Zaldetor.DataAccess.Utils;
using Zaldetor.DataAccess.Entity;
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class DisapprovedPayerSetups : System.Web.UI.Page
    {        
        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // The label is set only on first load and keeps its text across postbacks.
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
        /// Returns the string "null" when the session agency name equals HarmonizedName, or when
        /// the session status parses as true and equals the configured status exactly; otherwise it
        /// returns MinID. A status text that is not a boolean throws FormatException.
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
