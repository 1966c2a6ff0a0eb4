namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RegisterAssessment
    {
        protected global::System.Web.UI.WebControls.Button BtnTrigger;
        protected global::System.Web.UI.WebControls.Label lblBadMessage;
        protected global::System.Web.UI.WebControls.Label LblGudMsg;
        protected global::System.Web.UI.ScriptManager ScriptManager1;
        protected global::System.Web.UI.WebControls.Label LblUserName;
        protected global::System.Web.UI.WebControls.Label LlbModuleID;
        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.HiddenField USERIDD;
        protected global::System.Web.UI.WebControls.Label LblRevenueID;
        protected global::System.Web.UI.WebControls.Label LblEditMsg;
        protected global::System.Web.UI.WebControls.Panel PanelSetupPayer;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.DropDownList DdlPayer;
        protected global::System.Web.UI.WebControls.Label LblgaId;
        protected global::System.Web.UI.WebControls.Label LblEmail;
        protected global::System.Web.UI.WebControls.Label LblPhone;
        protected global::System.Web.UI.WebControls.TextBox TxtUtin;
        protected global::System.Web.UI.WebControls.Label LlocAdd;
        protected global::System.Web.UI.WebControls.TextBox TxbFileNo;
        protected global::System.Web.UI.WebControls.Label LblAssYear;
        protected global::System.Web.UI.WebControls.Label LblAssCurYrID;
        protected global::System.Web.UI.WebControls.Panel PanelOdaSet;
        protected global::System.Web.UI.WebControls.DropDownList DdlRevName;
        protected global::System.Web.UI.WebControls.Label LblRevNameInter;
        protected global::System.Web.UI.WebControls.Panel PanelCategorySection;
        protected global::System.Web.UI.WebControls.DropDownList catname;
        protected global::System.Web.UI.WebControls.DropDownList catgrpname;
        protected global::System.Web.UI.WebControls.TextBox txtAssdAmt;
        protected global::System.Web.UI.WebControls.Label lblTotalAssAmt;
        protected global::System.Web.UI.WebControls.Button Btnbulk;
        protected global::System.Web.UI.WebControls.Button BtnReturn;
        protected global::System.Web.UI.WebControls.Button BtnSave;
        protected global::System.Web.UI.WebControls.Button BtnAssedAddition;
        protected global::System.Web.UI.WebControls.PlaceHolder PlcHodacatonly;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaHeading;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderGrid;
        protected global::System.Web.UI.WebControls.Repeater GridViewPayer;
        protected global::System.Web.UI.WebControls.HiddenField HiddenField1;
        protected global::System.Web.UI.WebControls.Label LblExitRevPayerID;
        protected global::System.Web.UI.WebControls.Label LblTotal;
        protected global::System.Web.UI.WebControls.Label LblAssCurYr;
        protected global::System.Web.UI.WebControls.Label LblTotalOutstanding;
        protected global::System.Web.UI.WebControls.Label LblTotalBalances;
        protected global::System.Web.UI.WebControls.Panel PanelExist;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHoldaexist;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.GridView GridViewAssRepos;
    }
}
