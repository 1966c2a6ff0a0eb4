namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ViewUsers
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl form1;

        protected global::System.Web.UI.WebControls.Label lblMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtuserid;

        protected global::System.Web.UI.WebControls.HiddenField HfUserLevelId;

        protected global::System.Web.UI.WebControls.HiddenField HfAssessmentTypeId;

        protected global::System.Web.UI.WebControls.HiddenField HfSelectedUserLevelId;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtUserNames;

        protected global::System.Web.UI.HtmlControls.HtmlInputText TxtFNames;

        protected global::System.Web.UI.HtmlControls.HtmlInputText txtEmails;

        protected global::System.Web.UI.HtmlControls.HtmlInputText TxtOdaNames;

        protected global::System.Web.UI.WebControls.PlaceHolder PhUserRole;

        protected global::System.Web.UI.WebControls.DropDownList DdlUserLevel;

        protected global::System.Web.UI.WebControls.PlaceHolder editpasshide;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword Txtpwds;

        protected global::System.Web.UI.HtmlControls.HtmlInputPassword txtConfirmPasswords;

        protected global::System.Web.UI.WebControls.PlaceHolder PhUserList;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Button Btnapprd;

        protected global::System.Web.UI.WebControls.Button Btndisapprd;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Repeater rptViewUsers;

        protected global::System.Web.UI.WebControls.PlaceHolder PhUserModulesAccess;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::System.Web.UI.WebControls.DropDownList DdlExistUserLevel;

        protected global::System.Web.UI.WebControls.Button BtnSubmitUserRole;

        protected global::System.Web.UI.WebControls.Label lblCurrentUserName;

        protected global::System.Web.UI.WebControls.Label Label7;

        protected global::System.Web.UI.WebControls.Repeater RptUserModules;
    }
}
