namespace ConsolidatedBillingSystem.Tiers
{
    public partial class Index1
    {
        protected global::System.Web.UI.WebControls.Label LblInstitutionCode;
        protected global::System.Web.UI.WebControls.Label LblMinID;
        protected global::System.Web.UI.WebControls.HiddenField HfHarmonizedOrMinistryDecider;
        protected global::System.Web.UI.WebControls.DropDownList DdlTaxYear;
        protected global::System.Web.UI.WebControls.Label LblAssTaxReg;
        protected global::System.Web.UI.WebControls.Label lblMinistryharms;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaDashboardGen;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHodaMDANo;
        protected global::System.Web.UI.WebControls.Label LblUserCount;
        protected global::System.Web.UI.WebControls.Label lblMinAssRaised;
        protected global::System.Web.UI.WebControls.Label lblAsstCompletedCount;
        protected global::System.Web.UI.WebControls.Label lblRawComAssCount;
        protected global::System.Web.UI.WebControls.Label LblGlobalPay;
        protected global::System.Web.UI.WebControls.Label lblGlobalPayCount;
        protected global::System.Web.UI.WebControls.Label lblRawTotalPayCount;
        protected global::System.Web.UI.WebControls.Label LblPayAmt;
        protected global::System.Web.UI.WebControls.Label lblPayOnAsstCount;
        protected global::System.Web.UI.WebControls.Label LblPayAmtNoAsst;
        protected global::System.Web.UI.WebControls.Label lblPayWithoutAsstCount;
        protected global::System.Web.UI.WebControls.Label lblOutstandingPayments;
        protected global::System.Web.UI.WebControls.Label lblOutstandingPaymentsCount;
        protected global::System.Web.UI.WebControls.Label lblTodayPayments;
        protected global::System.Web.UI.WebControls.Label lblTodayPaymentsCount;
        protected global::System.Web.UI.WebControls.Label lblExcessPayAnalysisCount;
        protected global::System.Web.UI.WebControls.Label lblExcessPayAnalysis;
        protected global::System.Web.UI.WebControls.Label lblExpectedPayment;
        protected global::System.Web.UI.WebControls.Label lblExpectedPaymentCount;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHoldGraph;
        protected global::System.Web.UI.WebControls.Label Lblgetbudgetyr;
        protected global::System.Web.UI.WebControls.Label LblAssRaised;
        protected global::System.Web.UI.WebControls.Label Lblgetbudgetyrprevious;
        protected global::System.Web.UI.WebControls.Label Lblgetbudgetyr2;
        protected global::System.Web.UI.WebControls.PlaceHolder PlaceHoldGraphMin;
        protected global::System.Web.UI.WebControls.Label Lblgetbudgetyrmin;
        protected global::System.Web.UI.WebControls.Label LblAssRaisedMin;
        protected global::System.Web.UI.WebControls.Label LblgetbudgetyrminPrevious;
        protected global::System.Web.UI.WebControls.Label Lblgetbudgetyrmin2;
    }
}
