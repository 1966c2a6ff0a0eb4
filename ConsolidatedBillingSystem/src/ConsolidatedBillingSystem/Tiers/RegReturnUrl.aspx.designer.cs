namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RegReturnUrl
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
