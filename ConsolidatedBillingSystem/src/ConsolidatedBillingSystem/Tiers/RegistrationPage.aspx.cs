/*
 * Page code-behind whose load handler is empty, so loading runs no code here.
 */
using System;
using System.Web.UI;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RegistrationPage : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {

            
        }
    }
}
