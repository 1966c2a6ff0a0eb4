namespace ConsolidatedBillingSystem.Tiers.AssessmentsApproval
{
    public partial class UnAppPayerAsstList
    {
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.Repeater rptAssPayerApp;
        protected global::System.Web.UI.WebControls.Repeater rptAprvpayerAssDetailsFinal;
    }
}
