namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevenuePayerSetupCleanUp
    {
        protected global::System.Web.UI.WebControls.Button BtnTrigger;

        protected global::System.Web.UI.WebControls.Label lblBadMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Panel PanelRecordView;

        protected global::System.Web.UI.WebControls.DropDownList ddlMinId;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.Label LblMinID;

        protected global::System.Web.UI.WebControls.Label LblAssCurYrID;

        protected global::System.Web.UI.WebControls.Label LblAssCurYr;

        protected global::System.Web.UI.WebControls.HiddenField HfAssYr;

        protected global::System.Web.UI.WebControls.HiddenField HfAssYrID;

        protected global::System.Web.UI.WebControls.HiddenField HfAgentExistUtin;

        protected global::System.Web.UI.WebControls.Label LblPayerSetupApprovalCode;

        protected global::System.Web.UI.WebControls.DropDownList DdlPayer;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.DropDownList ddlyear;

        protected global::System.Web.UI.WebControls.Label Label3;

        protected global::System.Web.UI.WebControls.DropDownList ddlmonth;

        protected global::System.Web.UI.WebControls.Label ChosenAgentUtin;

        protected global::System.Web.UI.WebControls.Repeater rtpAssedPayerExist;
    }
}
