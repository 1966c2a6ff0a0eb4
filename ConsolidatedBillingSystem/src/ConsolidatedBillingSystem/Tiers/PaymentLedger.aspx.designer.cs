namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PaymentLedger
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label LblMinID;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHarmForMins;

        protected global::System.Web.UI.WebControls.DropDownList DdlHarministry;

        protected global::System.Web.UI.WebControls.DropDownList DdlTaxPayer;

        protected global::System.Web.UI.WebControls.Repeater rptpayapayledger;
    }
}
