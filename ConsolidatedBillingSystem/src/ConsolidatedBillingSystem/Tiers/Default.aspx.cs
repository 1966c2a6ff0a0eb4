/*
 * Page with an empty load handler, so a request to it runs no server-side logic beyond the
 * standard page lifecycle.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Zaldetor.DataAccess.Utils;
using ConsolidatedBillingSystem.MyOwnDBUtility;
using Serilog;
using Constants = Zaldetor.DataAccess.Utils.Constants;

namespace ConsolidatedBillingSystem.Tiers
{
    public class Default : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }

}
