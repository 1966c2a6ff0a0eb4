namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerAsstPendClearMinis
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label LblAgentSessionUtin;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label Label1;
        protected global::System.Web.UI.WebControls.Label Lbldbagentname;
        protected global::System.Web.UI.WebControls.Panel panelmda;
        protected global::System.Web.UI.WebControls.Label lblValueId;
        protected global::System.Web.UI.WebControls.Panel panelGeneral;
        protected global::System.Web.UI.WebControls.Panel panelHarm;
        protected global::System.Web.UI.WebControls.Button lblsave;
        protected global::System.Web.UI.WebControls.Label LblMsgExpected;
        protected global::System.Web.UI.WebControls.Repeater VwExpectedMinsAsst;
    }
}
