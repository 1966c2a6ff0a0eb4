namespace ConsolidatedBillingSystem.Tiers
{
    public partial class CallFromQuadetro
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
