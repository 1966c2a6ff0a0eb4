namespace ConsolidatedBillingSystem.Tiers
{
    public partial class TccDetails
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Panel Panel1;
        protected global::System.Web.UI.WebControls.Label LblgeturlInstcode;
        protected global::System.Web.UI.WebControls.Label lblTccAgency;
        protected global::System.Web.UI.WebControls.Label lblTccAddress;
        protected global::System.Web.UI.WebControls.Button BtnPdf;
        protected global::System.Web.UI.WebControls.Label LblMsg;
        protected global::System.Web.UI.WebControls.Panel PanelRestOfInfomation;
        protected global::System.Web.UI.WebControls.Repeater RptTaxPayer;
        protected global::System.Web.UI.WebControls.Repeater RptIncomeInfo;
        protected global::System.Web.UI.WebControls.Repeater RptPaymentInfo;
        protected global::System.Web.UI.WebControls.Label Label4;
        protected global::System.Web.UI.WebControls.Label Label5;
        protected global::System.Web.UI.WebControls.LinkButton printpagebutton1;
        protected global::System.Web.UI.WebControls.Button BtnSetPrintedValue;
        protected global::System.Web.UI.HtmlControls.HtmlInputButton create_pdf;
        protected global::System.Web.UI.WebControls.Label Label3;
        protected global::System.Web.UI.WebControls.Label lblsourceId;
    }
}
