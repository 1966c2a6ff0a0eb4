namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
  public partial class PayaPaymentLedgerList
  {
    protected global::System.Web.UI.WebControls.Label lblCmbsServiceUrl;
  }
}
