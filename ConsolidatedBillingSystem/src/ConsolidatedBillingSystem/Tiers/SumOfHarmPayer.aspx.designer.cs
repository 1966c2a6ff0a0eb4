namespace ConsolidatedBillingSystem.Tiers
{
    public partial class SumOfHarmPayer
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label lbl_MerchantCode;
        protected global::System.Web.UI.WebControls.Label lblAsstAmtName;
        protected global::System.Web.UI.WebControls.Label LblshowAsstyear;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label LblAssAmt;
        protected global::System.Web.UI.WebControls.Label LblAssItem;
        protected global::System.Web.UI.WebControls.Label LblPayAmt;
        protected global::System.Web.UI.WebControls.Label LblPayItem;
        protected global::System.Web.UI.WebControls.Label Lblbalances;
        protected global::System.Web.UI.WebControls.Label Lblbalancount;
        protected global::System.Web.UI.WebControls.Repeater VwSumHarmDetailsRepeat;
    }
}
