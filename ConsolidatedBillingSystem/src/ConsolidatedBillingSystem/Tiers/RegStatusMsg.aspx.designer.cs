namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RegStatusMsg
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.Label LblState;

        protected global::System.Web.UI.WebControls.Label TxtSTIN;

        protected global::System.Web.UI.WebControls.Button BtnRtnWebsite;
    }
}
