namespace ConsolidatedBillingSystem.Tiers
{
    public partial class PrintOnlineTccDetails
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Label Label6;

        protected global::System.Web.UI.WebControls.Label Label2;

        protected global::System.Web.UI.WebControls.Button BtnPdf;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.Label LblgeturlInstcode;

        protected global::System.Web.UI.WebControls.Label LblMsg;

        protected global::System.Web.UI.WebControls.Panel PhTccDetailsTables;

        protected global::System.Web.UI.WebControls.Label Lbl;

        protected global::System.Web.UI.WebControls.Repeater RptIncomeInfo;

        protected global::System.Web.UI.WebControls.GridView GvwTaxPayer;

        protected global::System.Web.UI.WebControls.Label lblAssYear;

        protected global::System.Web.UI.WebControls.GridView GvwBusinessProfit;

        protected global::System.Web.UI.WebControls.GridView GvwIncomeInfo;

        protected global::System.Web.UI.WebControls.GridView GvwPaymentInfo;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Label Label4;

        protected global::System.Web.UI.WebControls.Label Label5;

        protected global::System.Web.UI.WebControls.LinkButton printpagebutton1;

        protected global::System.Web.UI.WebControls.Button BtnSetPrintedValue;

        protected global::System.Web.UI.HtmlControls.HtmlInputButton create_pdf;

        protected global::System.Web.UI.WebControls.Label Label3;
    }
}
