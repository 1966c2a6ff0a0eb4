namespace ConsolidatedBillingSystem.Tiers
{
    public partial class RateCategry
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.PlaceHolder DetermineMinistry;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.Label LblMinID;

        protected global::System.Web.UI.WebControls.Label LblUserName;

        protected global::System.Web.UI.WebControls.Label LlbModuleID;

        protected global::System.Web.UI.WebControls.DropDownList DdlHarministry;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.CheckBox ChbAllMinis;

        protected global::System.Web.UI.WebControls.Repeater RptRevenueRateList;

        protected global::System.Web.UI.WebControls.Repeater RptRevenueRateListHarm;
    }
}
