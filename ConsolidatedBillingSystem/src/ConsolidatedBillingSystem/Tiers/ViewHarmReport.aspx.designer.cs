namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ViewHarmReport
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.HiddenField DisplayDecider;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.DropDownList Ddltaxyear;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaHarmsum;
        protected global::System.Web.UI.WebControls.Label LblAssAmt;
        protected global::System.Web.UI.WebControls.Label LblAssItem;
        protected global::System.Web.UI.WebControls.Label LblPayAmt;
        protected global::System.Web.UI.WebControls.Label LblPayItem;
        protected global::System.Web.UI.WebControls.Label Lblbalances;
        protected global::System.Web.UI.WebControls.Label Lblbalancount;
        protected global::System.Web.UI.WebControls.Label Lblpayercount;
        protected global::System.Web.UI.WebControls.Label LblAgencycount;
        protected global::System.Web.UI.WebControls.DropDownList DdlLga;
        protected global::System.Web.UI.WebControls.DropDownList DdlNoticeDay;
        protected global::System.Web.UI.WebControls.DropDownList DdlNoticeType;
        protected global::System.Web.UI.WebControls.Button lblSendMail;
        protected global::System.Web.UI.WebControls.HiddenField hfSelectedPayer;
        protected global::System.Web.UI.WebControls.Button BtnInitiateClickAction;
        protected global::System.Web.UI.WebControls.Button BtnInitiateDemandNoticeAction;
        protected global::System.Web.UI.WebControls.Repeater VwSumHarmonizedRepeater;
    }
}
