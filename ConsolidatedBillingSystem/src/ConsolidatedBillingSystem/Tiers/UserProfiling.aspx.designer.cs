namespace ConsolidatedBillingSystem.Tiers
{
    public partial class UserProfiling
    {
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl Form1;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.TextBox txtUserName;

        protected global::System.Web.UI.WebControls.DropDownList DdlInstitu;

        protected global::System.Web.UI.WebControls.DropDownList DdlMin;

        protected global::System.Web.UI.WebControls.TextBox TxtFName;

        protected global::System.Web.UI.WebControls.TextBox TxtLastName;

        protected global::System.Web.UI.WebControls.TextBox TxtOdaName;

        protected global::System.Web.UI.WebControls.DropDownList DdlUserLevel;

        protected global::System.Web.UI.WebControls.ListBox UserModules;

        protected global::System.Web.UI.WebControls.Label LblPwdHardCode;

        protected global::System.Web.UI.WebControls.Button BtnDisplayItem;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton BtnProfile;

        protected global::System.Web.UI.WebControls.Button BtnSubPayment;

        protected global::System.Web.UI.WebControls.PlaceHolder PhRoleSelected;

        protected global::System.Web.UI.WebControls.Label lblSelectedTech;

        protected global::System.Web.UI.WebControls.PlaceHolder PhCreatedUser;

        protected global::System.Web.UI.WebControls.Repeater RptRevenueLocation;

        protected global::System.Web.UI.WebControls.Label lblBadMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;
    }
}
