namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerAsstNofifications
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.DropDownList Ddltaxyear;
        protected global::System.Web.UI.WebControls.Button BtnViewDetails;
        protected global::System.Web.UI.WebControls.HiddenField hfSelectedPayerToView;
        protected global::System.Web.UI.WebControls.Repeater RptAssPayaNotifications;
    }
}
