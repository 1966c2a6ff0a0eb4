namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ChangedPassword
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Label LblgeturlInstcode;

        protected global::System.Web.UI.WebControls.Label LbluseUrl;

        protected global::System.Web.UI.WebControls.Label LblstateCode;

        protected global::System.Web.UI.WebControls.Label txtUsername;

        protected global::System.Web.UI.WebControls.Panel PanelRecovepas;

        protected global::System.Web.UI.WebControls.Label Lbloldpass;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtoldpassword;

        protected global::System.Web.UI.WebControls.TextBox txtPassword;

        protected global::System.Web.UI.WebControls.Label LlbUserID;

        protected global::System.Web.UI.WebControls.TextBox txtveripassword;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderState;

        protected global::System.Web.UI.WebControls.DropDownList DdlSateName;

        protected global::System.Web.UI.WebControls.Panel PanelHodaRecaBtn;

        protected global::System.Web.UI.WebControls.Button Btnlogin;
    }
}
