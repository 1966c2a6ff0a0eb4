namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UseThisHarmReport
    {
        protected global::System.Web.UI.WebControls.Label LblStateName;

        protected global::System.Web.UI.WebControls.Label LblMinName;
    }
}
