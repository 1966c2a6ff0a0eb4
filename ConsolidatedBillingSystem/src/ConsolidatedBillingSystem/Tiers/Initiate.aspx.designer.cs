namespace ConsolidatedBillingSystem.Tiers
{
    public partial class Initiate
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
