/*
 * Code-behind for a page whose load handler takes no action on any request.
 */
using System;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class CallFromQuadetro : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            

        }
    }
}
