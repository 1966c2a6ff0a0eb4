namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RecoveryPassword
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Label LblgeturlInstcode;

        protected global::System.Web.UI.WebControls.Label LbluseUrl;

        protected global::System.Web.UI.WebControls.Label LblstateCode;

        protected global::System.Web.UI.WebControls.Panel PanelRecovepas;

        protected global::System.Web.UI.WebControls.TextBox Txtrecover;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderState;

        protected global::System.Web.UI.WebControls.DropDownList DdlSateName;

        protected global::System.Web.UI.WebControls.Button BtnRecoverPwd;
    }
}
