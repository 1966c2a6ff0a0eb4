namespace ConsolidatedBillingSystem.Tiers
{
    public partial class Normalization
    {
        protected global::System.Web.UI.WebControls.Button BtnTriggerMsg;
        protected global::System.Web.UI.WebControls.Label lblBadMessage;
        protected global::System.Web.UI.WebControls.Label LblGudMsg;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.Label Lblbusi;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.DropDownList DdlTaxYear;
        protected global::System.Web.UI.WebControls.DropDownList DdlTaxAgent;
        protected global::System.Web.UI.WebControls.Label LblTotal;
        protected global::System.Web.UI.WebControls.Label LblTotalOutstanding;
        protected global::System.Web.UI.WebControls.Panel PanelTranstype;
        protected global::System.Web.UI.WebControls.DropDownList ddlTransType;
        protected global::System.Web.UI.WebControls.Label LblTotalBalances;
        protected global::System.Web.UI.WebControls.Panel PanelBulkPayRefNo;
        protected global::System.Web.UI.WebControls.TextBox BulkTxtPayRefNo;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Label lblHarmRefNo;
        protected global::System.Web.UI.WebControls.Panel PanelAppdPayer;
        protected global::System.Web.UI.WebControls.Repeater RptApprovedPayer;
        protected global::System.Web.UI.WebControls.Button BtnSingleSave;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label LblAssReposID;
        protected global::System.Web.UI.WebControls.Label LblAsstRefNos;
        protected global::System.Web.UI.WebControls.Panel PanelReceiptDetails;
        protected global::System.Web.UI.WebControls.Button BtnNorm;
        protected global::System.Web.UI.WebControls.Button BtnCancel;
        protected global::System.Web.UI.WebControls.Repeater RptReceitDetails;
    }
}
