/*
 * Sends every request for the default page straight to the app-relative Loading route.
 */
using System;

namespace ConsolidatedBillingSystem
{
    public class Default : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect(ResolveUrl("~/Loading"));
        }
    }
}
