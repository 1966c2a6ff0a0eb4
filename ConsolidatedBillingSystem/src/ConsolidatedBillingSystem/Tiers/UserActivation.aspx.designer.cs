namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UserActivation
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Label Lblactivationcode;

        protected global::System.Web.UI.WebControls.Label LblgeturlInstcode;

        protected global::System.Web.UI.WebControls.Label LlbUserID;

        protected global::System.Web.UI.WebControls.Label Lbloldpass;

        protected global::System.Web.UI.WebControls.Label TxtUsernames;

        protected global::System.Web.UI.WebControls.Panel PanelActiveUser;

        protected global::System.Web.UI.WebControls.Panel PhEnterOldPassword;

        protected global::System.Web.UI.WebControls.TextBox Txtoldpwd;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.TextBox txtveripassword;

        protected global::System.Web.UI.WebControls.Panel PanelHodaRecaBtn;

        protected global::System.Web.UI.WebControls.Panel PanelDisabled;

        protected global::System.Web.UI.WebControls.Button BtnSave;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton BtnReset;
    }
}
