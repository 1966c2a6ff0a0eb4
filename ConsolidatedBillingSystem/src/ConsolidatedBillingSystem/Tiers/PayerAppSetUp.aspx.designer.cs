namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerAppSetUp
    {
        protected global::System.Web.UI.WebControls.Button BtnTriggerMsg;

        protected global::System.Web.UI.WebControls.Label lblBadMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.Label LblMinID;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Button Btnapprd;

        protected global::System.Web.UI.WebControls.Button Btndisapprd;

        protected global::System.Web.UI.WebControls.Repeater rptRevPayerSetUp;
    }
}
