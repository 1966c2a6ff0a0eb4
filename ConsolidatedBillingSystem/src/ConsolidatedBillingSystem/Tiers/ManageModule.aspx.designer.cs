namespace ConsolidatedBillingSystem.Tiers
{
    public partial class ManageModule
    {
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.Label lblCurrentUserName;
        protected global::System.Web.UI.WebControls.Label CurrentUserRole;
        protected global::System.Web.UI.WebControls.Label lblUserNameFromDb;
        protected global::System.Web.UI.WebControls.Label lblUserNameFromDbId;
        protected global::System.Web.UI.WebControls.Label lblCurrentFullName;
        protected global::System.Web.UI.WebControls.DropDownList DdlUserLevel;
        protected global::System.Web.UI.WebControls.Repeater rptCurrentPanel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnupdateCurrentModule;
        protected global::System.Web.UI.WebControls.Button btnupdateCurrentModulePostBack;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnResetModules;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAllModules;
        protected global::System.Web.UI.WebControls.Button btnAllModulesPostBack;
        protected global::System.Web.UI.WebControls.Button btnResetModulesPostBack_Click;
        protected global::System.Web.UI.WebControls.Repeater rptAvailablePanel;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton btnAddModule;
        protected global::System.Web.UI.WebControls.Button btnAddModulePostBack;
        protected global::System.Web.UI.WebControls.HiddenField HdfPanelID;
        protected global::System.Web.UI.WebControls.HiddenField HdfCurrentPanelID;
        protected global::System.Web.UI.WebControls.Label lblBadMessage;
        protected global::System.Web.UI.WebControls.Label LblGudMsg;
    }
}
