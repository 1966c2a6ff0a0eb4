namespace ConsolidatedBillingSystem.Tiers
{
    public partial class SumOfHarmDetails
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label lbl_MinistryCode;
        protected global::System.Web.UI.WebControls.Label lblAsstAmtName;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Lblshowpayaname;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaHarmsum;
        protected global::System.Web.UI.WebControls.Label LblAssAmt;
        protected global::System.Web.UI.WebControls.Label LblAssItem;
        protected global::System.Web.UI.WebControls.Label LblPayAmt;
        protected global::System.Web.UI.WebControls.Label LblPayItem;
        protected global::System.Web.UI.WebControls.Repeater VwSumHarmDetailsRepeat;
    }
}
