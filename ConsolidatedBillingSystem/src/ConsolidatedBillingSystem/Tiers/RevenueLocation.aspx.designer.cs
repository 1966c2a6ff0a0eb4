namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RevenueLocSetup
    {
        protected global::System.Web.UI.WebControls.Label lblBadMessage;

        protected global::System.Web.UI.WebControls.Label LblGudMsg;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.DropDownList DdlRevID;

        protected global::System.Web.UI.WebControls.DropDownList DdlCatTyID;

        protected global::System.Web.UI.WebControls.Button Btnedit;

        protected global::System.Web.UI.WebControls.Panel PanelRevLocSetup;

        protected global::System.Web.UI.WebControls.DropDownList DdlRevName;

        protected global::System.Web.UI.WebControls.DropDownList DdlFreName;

        protected global::System.Web.UI.WebControls.DropDownList DdlRevMode;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHoldaCategory;

        protected global::System.Web.UI.WebControls.DropDownList DdlCatName;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaSubCat;

        protected global::System.Web.UI.WebControls.DropDownList DdlCatType;

        protected global::System.Web.UI.WebControls.Label LblrevcattypeID;

        protected global::System.Web.UI.WebControls.Panel PanelHodaLocationDetails;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaHeading;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHolderGrid;

        protected global::System.Web.UI.WebControls.Repeater RptRevenueLocation;

        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHoldaexist;

        protected global::System.Web.UI.WebControls.Repeater RepeaterRevenueRateNew;

        protected global::System.Web.UI.WebControls.PlaceHolder PlcHodacatonly;

        protected global::System.Web.UI.WebControls.Button BtnSave;

        protected global::System.Web.UI.WebControls.Button BtnReset;

        protected global::System.Web.UI.WebControls.HiddenField HiddenSelRev;

        protected global::System.Web.UI.WebControls.Button BtnTrigger;
    }
}
