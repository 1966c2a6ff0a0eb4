namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerAwaitingAsst
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label LblMinID;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHarmTacYear;

        protected global::System.Web.UI.WebControls.DropDownList DdlTaxYear;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHarmForMins;

        protected global::System.Web.UI.WebControls.DropDownList DdlHarministry;

        protected global::System.Web.UI.WebControls.Repeater rptpayapayledger;
    }
}
