namespace ConsolidatedBillingSystem.Tiers.DataServerSideTest
{
    public partial class DtTest
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    }
}
