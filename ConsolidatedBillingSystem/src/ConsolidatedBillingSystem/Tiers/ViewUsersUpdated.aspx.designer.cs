namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ViewUsersUpdated
    {
        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl userForm;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtUserName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText TxtFName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmail;

        protected global::System.Web.UI.HtmlControls.HtmlInputText TxtOdaName;

        protected global::System.Web.UI.HtmlControls.HtmlInputText Txtpwd;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtConfirmPasswords;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.Label LblMinID;

        protected global::System.Web.UI.WebControls.Button Btnapprd;

        protected global::System.Web.UI.WebControls.Button Btndisapprd;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Repeater rptViewUsers;
    }
}
