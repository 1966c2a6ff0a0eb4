namespace ConsolidatedBillingSystem.Tiers
{
    public partial class SelectRegUrl
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label LblStateRegUrl;
    }
}
