using System;
using System.Web.UI;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class Initiate : System.Web.UI.Page
    {
        /// <summary>
        /// Every request to this page, postback or not, ends in a redirect, so nothing else here
        /// runs.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //Redirect the user into the login page
            Response.Redirect("~/Loginn");
        }
    }
}
