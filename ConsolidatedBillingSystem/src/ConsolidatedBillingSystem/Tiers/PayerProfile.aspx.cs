/*
 * Code-behind for the payer profile form; its load handler does nothing.
 */
using System;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerProfile : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

        }
    }
}
