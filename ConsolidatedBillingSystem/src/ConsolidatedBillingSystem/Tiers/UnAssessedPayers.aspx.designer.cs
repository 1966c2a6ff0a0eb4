namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UnAssessedPayers
    {
        protected global::System.Web.UI.WebControls.Label lblCmbsServiceUrl;
    }
}
