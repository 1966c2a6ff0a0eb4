namespace ConsolidatedBillingSystem.Boss
{
    public partial class Volt
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Label LblgeturlInstcode;

        protected global::System.Web.UI.WebControls.TextBox txtUsername;

        protected global::System.Web.UI.WebControls.TextBox txtpassword;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderState;

        protected global::System.Web.UI.WebControls.DropDownList DdlSateName;

        protected global::System.Web.UI.WebControls.CheckBox rememberme;

        protected global::System.Web.UI.WebControls.Button Btnlogin;

        protected global::System.Web.UI.WebControls.Button Button1;
    }
}
