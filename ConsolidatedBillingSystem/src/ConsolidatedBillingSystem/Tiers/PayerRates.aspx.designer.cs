namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PayerRates
    {
        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.PlaceHolder DetermineMinistry;

        protected global::System.Web.UI.WebControls.Label lbl_InstitutionCode;

        protected global::System.Web.UI.WebControls.Label LblMinID;

        protected global::System.Web.UI.WebControls.DropDownList DdlHarministry;

        protected global::System.Web.UI.WebControls.Panel PanelPayer;

        protected global::System.Web.UI.WebControls.DropDownList DdlPayerName;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.CheckBox ChbAllMinis;

        protected global::System.Web.UI.WebControls.Repeater RptPayerRateList;
    }
}
