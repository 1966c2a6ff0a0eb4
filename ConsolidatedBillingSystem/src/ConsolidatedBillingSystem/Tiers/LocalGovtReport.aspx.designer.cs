namespace ConsolidatedBillingSystem.Tiers
{
    public partial class LocalGovtReport
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label lbl_MerchantCode;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.DropDownList Ddltaxyear;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHarmForMins;
        protected global::System.Web.UI.WebControls.DropDownList DdlLga;
        protected global::System.Web.UI.WebControls.Label LblAssAmt;
        protected global::System.Web.UI.WebControls.Label LblAssItem;
        protected global::System.Web.UI.WebControls.Label LblPayAmt;
        protected global::System.Web.UI.WebControls.Label LblPayItem;
        protected global::System.Web.UI.WebControls.Repeater rptSumHarmonizedByLga;
    }
}
