namespace ConsolidatedBillingSystem.Tiers
{
    public partial class MappedPayer
    {
        protected global::System.Web.UI.WebControls.Button BtnTriggerMsg;
        protected global::System.Web.UI.WebControls.Label lblBadMessage;
        protected global::System.Web.UI.WebControls.Label LblGudMsg;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl form1;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.Button BtnMap;
        protected global::System.Web.UI.WebControls.Repeater rptMappedPayer;
        protected global::System.Web.UI.WebControls.GridView GrdMappedPayer;
        protected global::System.Web.UI.WebControls.Label Lblpayaname;
        protected global::System.Web.UI.WebControls.Label Lblpayaid;
        protected global::System.Web.UI.WebControls.Label Lblpayautin;
        protected global::System.Web.UI.WebControls.Label Lblbuscoyid;
        protected global::System.Web.UI.WebControls.Label LblgaId;
        protected global::System.Web.UI.WebControls.Label LblEmail;
        protected global::System.Web.UI.WebControls.Label LblPhone;
        protected global::System.Web.UI.WebControls.Label TxtLocAdd;
    }
}
