namespace ConsolidatedBillingSystem.Tiers
{
    public partial class DisablePayerForAss
    {
        protected global::System.Web.UI.WebControls.Label lblBadMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;

        protected global::System.Web.UI.ScriptManager ScriptManager1;

        protected global::System.Web.UI.WebControls.Label Lblbusi;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.DropDownList DdlTaxAgent;

        protected global::System.Web.UI.WebControls.TextBox TxtReason;

        protected global::System.Web.UI.WebControls.Button BtnSave;

        protected global::System.Web.UI.WebControls.Repeater rptRevenuePaya;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;
    }
}
