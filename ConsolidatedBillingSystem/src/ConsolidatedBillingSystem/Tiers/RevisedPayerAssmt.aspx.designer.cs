namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevisedPayerAssmt
    {
        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.UpdatePanel UpdatePanel4;

        protected global::System.Web.UI.WebControls.Button BtnTriggerMsg;

        protected global::System.Web.UI.WebControls.Label lblBadMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;

        protected global::System.Web.UI.WebControls.Label Lblbusi;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Panel reservaldisabled;

        protected global::System.Web.UI.UpdatePanel UpdatePanel;

        protected global::System.Web.UI.WebControls.DropDownList DdlTaxYear;

        protected global::System.Web.UI.UpdateProgress UpdWaitImage;

        protected global::System.Web.UI.UpdatePanel UpdatePanel1;

        protected global::System.Web.UI.WebControls.DropDownList DdlTaxAgent;

        protected global::System.Web.UI.UpdateProgress UpdateProgress1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl ReversalPanel;

        protected global::System.Web.UI.HtmlControls.HtmlSelect RequestType;

        protected global::System.Web.UI.WebControls.TextBox TxtReason;

        protected global::System.Web.UI.WebControls.Button BtnSave;

        protected global::System.Web.UI.WebControls.Button Btnreset;

        protected global::System.Web.UI.WebControls.GridView PayerAssReversal;

        protected global::System.Web.UI.WebControls.Repeater RptPayerAssReversal;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.Label LblAssReposID;

        protected global::System.Web.UI.WebControls.Label LblAsstRefNos;

        protected global::System.Web.UI.WebControls.Label lblSelectedAmount;
    }
}
