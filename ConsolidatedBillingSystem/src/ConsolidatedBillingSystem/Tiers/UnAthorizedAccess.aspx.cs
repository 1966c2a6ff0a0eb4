/*
 * Exposes the logo and icon paths built from the session's institution code. With no code, the
 * paths become StatesImg//logo.png and StatesImg//favicon.ico.
 */
using System;
using System.Web.UI;

namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UnAthorizedAccess : Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }

        protected string InslogintImg => $"StatesImg/{Session["InstitutionCode"]}/logo.png";

        protected string InstImgIco => $"StatesImg/{Session["InstitutionCode"]}/favicon.ico";
    }
}
