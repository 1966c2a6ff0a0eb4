namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerDefaultersList
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.Label lbl_MerchantCode;

        protected global::System.Web.UI.WebControls.Label LblMinID;

        protected global::System.Web.UI.WebControls.DropDownList Ddltaxyear;

        protected global::System.Web.UI.WebControls.Label LblAssAmt;

        protected global::System.Web.UI.WebControls.Label LblPayAmt;

        protected global::System.Web.UI.WebControls.Repeater VwSumHarmonizedRepeater;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ajaxstyle;

        protected global::System.Web.UI.WebControls.HiddenField hfSelectedPayer;
    }
}
