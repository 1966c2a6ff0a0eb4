/*
 * Web page code-behind whose load handler is empty, so loading the page runs no code here.
 */
using ConsolidatedBillingSystem.Models;
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI;
using WP = iTextSharp.text.pdf;


namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UseThisHarmReport : System.Web.UI.Page
    {
        /// <summary>
        /// Leaves both label controls untouched on every request, including postbacks.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
