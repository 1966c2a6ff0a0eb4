namespace ConsolidatedBillingSystem.Tiers
{
    public partial class LockScren
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.Label LblgeturlInstcode;
        protected global::System.Web.UI.WebControls.Label LblUsernames;
        protected global::System.Web.UI.WebControls.Label LblUsername;
        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtpassword;
        protected global::System.Web.UI.WebControls.Button Btnlogin;
    }
}
