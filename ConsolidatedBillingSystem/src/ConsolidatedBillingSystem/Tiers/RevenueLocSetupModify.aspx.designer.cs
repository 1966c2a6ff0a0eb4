namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevenueLocSetupModify
    {
        protected global::System.Web.UI.WebControls.Label lblBadMessage;
        protected global::System.Web.UI.WebControls.Label LblGudMsg;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label LblEditMsg;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.Panel PanelAll;
        protected global::System.Web.UI.WebControls.Button btnnewloc;
        protected global::System.Web.UI.WebControls.Panel PanelRevLocSetup;
        protected global::System.Web.UI.WebControls.Label LblRevname;
        protected global::System.Web.UI.WebControls.DropDownList DdlRevName;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaRevAlias;
        protected global::System.Web.UI.WebControls.TextBox TxtAlias;
        protected global::System.Web.UI.WebControls.DropDownList DdlFreName;
        protected global::System.Web.UI.WebControls.DropDownList DdlRevMode;
        protected global::System.Web.UI.WebControls.DropDownList DdlCatName;
        protected global::System.Web.UI.WebControls.DropDownList DdlCatType;
        protected global::System.Web.UI.WebControls.Label LblrevcattypeID;
        protected global::System.Web.UI.WebControls.Label LblRevCatIDs;
        protected global::System.Web.UI.WebControls.Label LblAppoveStatus;
        protected global::System.Web.UI.WebControls.Panel PanelHideBtns;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button Btnsavenew;
        protected global::System.Web.UI.UpdatePanel UpdatePanel4;
        protected global::System.Web.UI.WebControls.Panel Paneledition;
        protected global::System.Web.UI.WebControls.Panel PanelnewEntries;
        protected global::System.Web.UI.UpdatePanel UpdatePanel9;
        protected global::System.Web.UI.WebControls.Panel Panel1stGrid;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderGrid;
        protected global::System.Web.UI.UpdatePanel UpdatePanel7;
        protected global::System.Web.UI.WebControls.Repeater RptRevenueLocation;
        protected global::System.Web.UI.UpdatePanel UpdatePanel10;
        protected global::System.Web.UI.WebControls.Panel PanelGridEdits;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderGridEdits;
        protected global::System.Web.UI.WebControls.Repeater RptRevLocationEdit;
        protected global::System.Web.UI.WebControls.Label LblRevID;
        protected global::System.Web.UI.WebControls.Label LblCatTyID;
        protected global::System.Web.UI.WebControls.Label ModuleIdentity;
        protected global::System.Web.UI.WebControls.Label lblRevdespID;
    }
}
