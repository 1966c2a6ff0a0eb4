namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ResetPassword
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Label LblgeturlInstcode;

        protected global::System.Web.UI.WebControls.Label Lblactivationcode;

        protected global::System.Web.UI.WebControls.Label LlbUserID;

        protected global::System.Web.UI.WebControls.Label TxtUsername;

        protected global::System.Web.UI.WebControls.Panel PanelRecovepas;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.TextBox txtveripassword;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderState;

        protected global::System.Web.UI.WebControls.DropDownList DdlSateName;

        protected global::System.Web.UI.WebControls.Panel PanelHodaRecaBtn;

        protected global::System.Web.UI.WebControls.Panel PanelDisabled;

        protected global::System.Web.UI.WebControls.Button BtnRecoverPwd;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton BtnReset;
    }
}
