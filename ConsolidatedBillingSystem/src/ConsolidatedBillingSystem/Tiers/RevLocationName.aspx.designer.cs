namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevLocationName
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Form1;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.DropDownList DdlRevName;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton Btnadd;
        protected global::System.Web.UI.WebControls.Button BtnSubPayment;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHoldaLocName;
        protected global::System.Web.UI.WebControls.TextBox txtLocName;
        protected global::System.Web.UI.WebControls.Label LblLocalIDds;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaLocNamedits;
        protected global::System.Web.UI.WebControls.TextBox txtlocnamedits;
        protected global::System.Web.UI.WebControls.PlaceHolder PlcHodacatonly;
        protected global::System.Web.UI.WebControls.Button Btnedit;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Repeater RptRevenueLocation;
        protected global::System.Web.UI.WebControls.Label lblBadMessage;
        protected global::System.Web.UI.WebControls.Label LblGudMsg;
    }
}
