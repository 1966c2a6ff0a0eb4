/*
 * Prepares the un-assessed payers page by exposing the service URL and a ministry filter value
 * taken from session and configuration.
 */
using System;
using System.Web.UI;
using Zaldetor.DataAccess.Entity;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UnAssessedPayers : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // The label is set only on the first load. On postback it keeps its text through view
            // state.
            if (IsPostBack) return;
            lblCmbsServiceUrl.Text = this.ResolveUrl(Global.Configs.CMBSServiceUrl);
        }
        protected string CMBSServiceUrlPath
        {
            get { return Global.Configs.CMBSServiceUrl; }
        }

        /// <summary>
        /// Returns the text "null", not a null reference, when the session ministry name equals the
        /// configured harmonized name. It does the same when the session status is true and equals
        /// the configured status as text, for example "True" against true. Otherwise it returns
        /// MinID, which may be empty.
        /// </summary>
        protected string Decider
        {
            get
            {
                var minName = Convert.ToString(Session["MinName"]);
                var minID = Convert.ToString(Session["MinID"]);
                var hrmondFromconfig = Global.Configs.HarmonizedName;
                var ismessaHRm =
                    SessionNullChecker.ObjectToString(Session["HarmonizedStatus"]);
                var ismeHRmfromconfig = Global.Configs.HarmonizedStatus;

                if (minName == hrmondFromconfig ||
                    (Convert.ToBoolean(ismessaHRm) && ismessaHRm == Convert.ToString(ismeHRmfromconfig)))
                {
                    return "null";
                }

                return minID;

            }
        }
    }
}
