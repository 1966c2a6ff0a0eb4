namespace ConsolidatedBillingSystem.Tiers.PaymentAssessmentReport
{
    public partial class FullyPaidAssessments
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.Label lbl_MerchantCode;

        protected global::System.Web.UI.WebControls.Label LblMinID;

        protected global::System.Web.UI.WebControls.DropDownList DdlTaxYear;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaHarmsum;

        protected global::System.Web.UI.WebControls.Label LblAssAmt;

        protected global::System.Web.UI.WebControls.Label LblAssItem;

        protected global::System.Web.UI.WebControls.Label LblPayAmt;

        protected global::System.Web.UI.WebControls.Label LblPayItems;

        protected global::System.Web.UI.WebControls.Label Lblbalances;

        protected global::System.Web.UI.WebControls.Label Lblbalancount;

        protected global::System.Web.UI.WebControls.Label LblAgencycount;

        protected global::System.Web.UI.WebControls.Label Lblpayercount;

        protected global::System.Web.UI.WebControls.Repeater VwSumHarmonizedRepeater;
    }
}
