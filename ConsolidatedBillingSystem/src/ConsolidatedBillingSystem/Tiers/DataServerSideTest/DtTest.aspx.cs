/*
 * Code-behind for a page that does no server-side work when it loads.
 */
using System;

namespace ConsolidatedBillingSystem.Tiers.DataServerSideTest
{
    public partial class DtTest : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
