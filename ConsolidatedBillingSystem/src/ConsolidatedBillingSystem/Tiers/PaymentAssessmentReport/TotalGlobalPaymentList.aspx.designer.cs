namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class TotalGlobalPaymentList
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label lbl_MerchantCode;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.DropDownList Ddltaxyear;
        protected global::System.Web.UI.WebControls.Label LblAmtCount;
        protected global::System.Web.UI.WebControls.Label LblPayAmt;
        protected global::System.Web.UI.WebControls.Repeater VwSumHarmonizedRepeater;
    }
}
